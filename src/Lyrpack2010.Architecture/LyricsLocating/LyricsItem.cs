using System;

namespace Lyrpack2010.Architecture.LyricsLocating
{
	public class LyricsItem
	{
		public LyricsItem()
		{
		}

		public LyricsItem(String provider)
		{
			Provider = provider;
		}

		public String Provider { get; set; }

		public String Lyrics { get; set; }

		public bool HasValidLyrics { get; set; }

		public bool LyricsAreLocal { get; set; }

		public LyricsItem Clone()
		{
			return (LyricsItem)MemberwiseClone();
		}
	}
}
