using System;
using System.Collections.Generic;

namespace Lyrpack2010.Architecture.LyricsLocating
{
	public class LyricsCollection : SynchronizedCollection<LyricsItem>
	{
		public void AddRange(IEnumerable<LyricsItem> items)
		{
			lock (SyncRoot)
			{
				foreach (LyricsItem item in items)
				{
					Add(item);
				}
			}
		}

		/// <summary>
		/// The item of that provider with exactly that lyrics text, or null.
		/// </summary>
		public LyricsItem Find(String provider, String lyrics)
		{
			lock (SyncRoot)
			{
				foreach (LyricsItem item in this)
				{
					if (item.Provider == provider && item.Lyrics == lyrics)
					{
						return item;
					}
				}
			}

			return null;
		}
	}
}
