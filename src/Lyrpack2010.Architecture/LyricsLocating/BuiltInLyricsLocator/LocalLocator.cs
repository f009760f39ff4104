using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.Architecture.LyricsLocating.BuiltInLyricsLocator
{
	/// <summary>
	/// The local lyrics store: one text file per author and title in SharedStrings.LocalLyricsPath.
	/// </summary>
	public class LocalLocator : LyricsLocatorBase
	{
		private const String PROVIDER = "Local Lyrics";

		public override String Provider
		{
			get { return PROVIDER; }
		}

		public override String ProviderSource
		{
			get { return SharedStrings.LocalLyricsPath; }
		}

		public override bool CanSaveLyrics
		{
			get { return true; }
		}

		public override bool RequiresInternet
		{
			get { return false; }
		}

		public override IEnumerable<LyricsItem> FindLyrics(MediaItem media)
		{
			List<LyricsItem> list = new List<LyricsItem>();
			String path = BuildLyricsPath(media);

			if (path != null && File.Exists(path))
			{
				LyricsItem item = new LyricsItem(PROVIDER);
				item.Lyrics = File.ReadAllText(path);
				item.HasValidLyrics = true;
				item.LyricsAreLocal = true;
				list.Add(item);
			}

			return list;
		}

		/// <summary>
		/// Errors while writing reach the caller; a song without author or title is not saved.
		/// </summary>
		public override bool SaveLyrics(MediaItem media, LyricsItem lyrics)
		{
			String path = BuildLyricsPath(media);

			if (path == null)
			{
				return false;
			}

			Directory.CreateDirectory(SharedStrings.LocalLyricsPath);
			File.WriteAllText(path, lyrics.Lyrics);
			return true;
		}

		private static String BuildLyricsPath(MediaItem media)
		{
			if (media == null || media.Author == null || media.Title == null)
			{
				return null;
			}

			String fileName = String.Format(CultureInfo.InvariantCulture, "{0} - {1}.txt", media.Author, media.Title);
			foreach (char invalid in Path.GetInvalidFileNameChars())
			{
				fileName = fileName.Replace(invalid, '_');
			}

			return Path.Combine(SharedStrings.LocalLyricsPath, fileName);
		}
	}
}
