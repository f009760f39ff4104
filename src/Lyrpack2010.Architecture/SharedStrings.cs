using System;

using System.IO;

namespace Lyrpack2010.Architecture
{
	public static class SharedStrings
	{
		/// <summary>
		/// The folder of the running program, where the programs and plug-ins lie side by side.
		/// </summary>
		public static String StartupFolder
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public static String LyricsLocatorsFullPath
		{
			get { return Path.Combine(StartupFolder, "Lyrpack2010.LyricsLocator.dll"); }
		}

		public static String PlayerWatchersFullPath
		{
			get { return Path.Combine(StartupFolder, "Lyrpack2010.PlayerWatcher.dll"); }
		}

		/// <summary>
		/// The folder the updater downloads the installer into.
		/// </summary>
		public static String UpdateFileStoragePath
		{
			get { return Path.Combine(UserDataFolder, "Updates"); }
		}

		/// <summary>
		/// The folder the local lyrics store keeps its text files in.
		/// </summary>
		public static String LocalLyricsPath
		{
			get { return Path.Combine(UserDataFolder, "Lyrics"); }
		}

		private static String UserDataFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lyrpack2010"); }
		}
	}
}
