using System;
using System.Collections.Generic;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.Architecture.LyricsLocating
{
	/// <summary>
	/// A source of lyrics: the local store or a lyrics web site.
	/// </summary>
	public abstract class LyricsLocatorBase : IDisposable
	{
		/// <summary>
		/// How long a web request may take, in milliseconds.
		/// </summary>
		protected const int RequestTimeout = 15000;

		public abstract String Provider { get; }

		public abstract String ProviderSource { get; }

		public abstract bool CanSaveLyrics { get; }

		public virtual bool RequiresInternet
		{
			get { return true; }
		}

		public abstract IEnumerable<LyricsItem> FindLyrics(MediaItem media);

		public abstract bool SaveLyrics(MediaItem media, LyricsItem lyrics);

		/// <summary>
		/// FindLyrics, with any exception giving an empty list.
		/// </summary>
		public IEnumerable<LyricsItem> TryFindLyrics(MediaItem media)
		{
			try
			{
				return new List<LyricsItem>(FindLyrics(media));
			}
			catch
			{
				return new List<LyricsItem>();
			}
		}

		public virtual void Dispose()
		{
		}
	}
}
