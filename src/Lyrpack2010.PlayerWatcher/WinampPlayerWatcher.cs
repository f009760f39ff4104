using System;
using System.IO;
using System.Security.Permissions;
using System.Threading;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.Player.Watcher
{
	public class WinampPlayerWatcher : PlayerWatcherBase
	{
		private readonly FileSystemWatcher propWatcher = new FileSystemWatcher();
		private volatile bool propIsWatching;

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public WinampPlayerWatcher()
			: base()
		{
			propWatcher.Filter = FILE;
			propWatcher.Path = Environment.ExpandEnvironmentVariables(PATH);
			propWatcher.NotifyFilter = NotifyFilters.LastWrite;
			propWatcher.Changed += new FileSystemEventHandler(WatchedFileChanged);
		}

		public override event Action<PlayerWatcherBase, PlayerItem> MediaChanged;

		public override string PlayerProcessName { get { return "winamp"; } }

		public override string PlayerProcessDescription { get { return "Winamp"; } }

		public override string PlayerName { get { return "Winamp"; } }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public override void StartWatcher()
		{
			propIsWatching = true;
			propWatcher.EnableRaisingEvents = true;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public override void StopWatcher()
		{
			propIsWatching = false;
			propWatcher.EnableRaisingEvents = false;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public override PlayerItem ProbeWatcher()
		{
			// Returns null when the player process is not running, and listeners are then not
			// notified.
			if (IsPlayerRunning())
			{
				PlayerItem item = new PlayerItem();
				string[] lines = ReadWatchedFileIntoStrings();
				item.CurrentItem = GetMediaDataFromStrings(lines);
				// The acquisition time is the file's last write time, not the time it was read.
				item.AcquisitionTime = File.GetLastWriteTime(Environment.ExpandEnvironmentVariables(PATH) + FILE);
				return item;
			}
			return null;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public sealed override void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.propWatcher != null)
				{
					propWatcher.Dispose();
				}
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}

		private void WatchedFileChanged(object sender, FileSystemEventArgs e)
		{
			// Raising is turned off while probing, so the watcher's own read does not raise more
			// Changed events and one write leads to one notification. It is turned back on
			// afterwards even when no item was found or the probe failed, unless the watcher was
			// stopped meanwhile.
			propWatcher.EnableRaisingEvents = false;
			try
			{
				PlayerItem pItem = ProbeWatcher();
				if (pItem != null && MediaChanged != null)
				{
					MediaChanged(this, pItem);
				}
			}
			finally
			{
				propWatcher.EnableRaisingEvents = propIsWatching;
			}
		}

		private string[] ReadWatchedFileIntoStrings()
		{
			string tagFile = string.Empty;
			string fullInfoFile = Environment.ExpandEnvironmentVariables(PATH) + FILE;
			if (File.Exists(fullInfoFile))
			{
				bool success = false;
				int attempts = 0;
				do
				{
					// An IOException, such as a sharing violation while the plug-in is still
					// writing, makes the loop retry after a short wait, up to READ_ATTEMPTS times
					// and only while the file is there. Giving up, or any other exception, ends
					// the loop and leaves tagFile empty.
					try
					{
						using (FileStream fs = new FileStream(fullInfoFile, FileMode.Open, FileAccess.Read, FileShare.Read))
						using (StreamReader sr = new StreamReader(fs))
						{
							tagFile = sr.ReadToEnd();
						}
						success = true;
					}
					catch (IOException)
					{
						if (++attempts == READ_ATTEMPTS || !File.Exists(fullInfoFile)) { break; }
						Thread.Sleep(READ_RETRY_DELAY);
					}
					catch { break; }
				}
				while (success == false);
			}
			// Each line of the file is one field. With RemoveEmptyEntries, a missing file or a
			// file read as empty gives an empty array, and the result is a MediaItem with no
			// fields set.
			return tagFile.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		private MediaItem GetMediaDataFromStrings(string[] strings)
		{
			MediaItem itemData = new MediaItem();

			foreach (string sLine in strings)
			{
				// Matching is by prefix and is case-sensitive, so any line that starts with
				// "artist" is taken as the artist. If a tag appears more than once, the last line
				// wins. The value is whatever follows the first ':', with spaces kept.
				if (sLine.StartsWith(TAG_ARTIST))
				{
					itemData.Author = sLine.Substring(sLine.IndexOf(':') + 1);
				}
				if (sLine.StartsWith(TAG_TITLE))
				{
					itemData.Title = sLine.Substring(sLine.IndexOf(':') + 1);
				}
				if (sLine.StartsWith(TAG_ALBUM))
				{
					itemData.Album = sLine.Substring(sLine.IndexOf(':') + 1);
				}
				if (sLine.StartsWith(TAG_FILE))
				{
					itemData.File = sLine.Substring(sLine.IndexOf(':') + 1);
				}
			}

			return itemData;
		}

		#region const

		const string FILE = "WinampPlugIn.dat";
		const int READ_ATTEMPTS = 10;
		const int READ_RETRY_DELAY = 50;
		const string PATH = @"%USERPROFILE%\AppData\Local\Lyrpack\";

		const string TAG_TYPE = "FileType";
		const string TAG_ARTIST = "artist";
		const string TAG_TITLE = "title";
		const string TAG_FILE = "SourceURL";
		const string TAG_ALBUM = "album";

		#endregion
	}

	/// <summary>
	/// This class reuses the same data file and parsing; only the process and display names differ.
	/// </summary>
	public class MediaMonkeyPlayerWatcher : WinampPlayerWatcher
	{
		public MediaMonkeyPlayerWatcher()
			: base()
		{ }

		public override string PlayerProcessName { get { return "MediaMonkey"; } }

		public override string PlayerProcessDescription { get { return "MediaMonkey - Audio Library"; } }

		public override string PlayerName { get { return "MediaMonkey"; } }
	}
}
