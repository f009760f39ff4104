/*
 * Watches a data file that a Windows Media Player plug-in writes in the user's local app-data
 * folder, and turns its "Tag:value" lines into a PlayerItem. A FileSystemWatcher reports
 * last-write changes to WatchedFileChanged, which pauses further events, probes the file and
 * raises MediaChanged with the result. ProbeWatcher can also be called directly, and returns null
 * unless IsPlayerRunning reports true. StartWatcher must be called before any change events
 * arrive, and propIsWatching records the requested state so the handler can restore it after each
 * probe.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Threading;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.Player.Watcher {
  public class WindowsMediaPlayerWatcher : PlayerWatcherBase {
		private const string FILE = @"WindowsMediaPlayerPlugIn.dat";
		/// <summary>
		/// The environment variable is expanded at each use, and the trailing backslash lets FILE
		/// be appended directly.
		/// </summary>
		private const string PATH = @"%USERPROFILE%\AppData\Local\Lyrpack\";
		/// <summary>
		/// A read that keeps failing gets 10 attempts with 9 sleeps of 50 ms between them, so it
		/// waits about 450 ms at most before giving up.
		/// </summary>
		private const int READ_ATTEMPTS = 10;
		private const int READ_RETRY_DELAY = 50;
    #region Tags
		private const string TAG_TYPE = "FileType";
		private const string TAG_AUTHOR = "Author";
		private const string TAG_TITLE = "Title";
		private const string TAG_FILE = "SourceURL";
		private const string TAG_ALBUM = "WM/Album";
    #endregion

		private readonly FileSystemWatcher propWatcher = new FileSystemWatcher();
		/// <summary>
		/// This is volatile because Start and Stop write it while the change handler reads it on a
		/// watcher callback thread.
		/// </summary>
		private volatile bool propIsWatching;

    #region Eventhandling
    /// <summary>
    /// This is the backing delegate, and the add and remove accessors lock on the instance while
    /// they combine handlers.
    /// </summary>
    private Action<PlayerWatcherBase, PlayerItem> MediaChangedEvent;
    public override event Action<PlayerWatcherBase, PlayerItem> MediaChanged { 
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this.MediaChangedEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this.MediaChangedEvent -= value; }
    }
    #endregion

    #region Public Initializng
    public override String PlayerProcessName {
      get { return "wmplayer"; }
    }

    public override String PlayerProcessDescription {
      get { return "Windows Media Player"; }
    }

    public override String PlayerName {
      get { return "Windows Media Player"; }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public WindowsMediaPlayerWatcher() {
			propWatcher.Filter = FILE;
			propWatcher.Path = System.Environment.ExpandEnvironmentVariables(PATH);
			propWatcher.NotifyFilter = NotifyFilters.LastWrite;
			propWatcher.Changed += new FileSystemEventHandler(WatchedFileChanged);
		}
    #endregion

    #region Methods
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public override void StartWatcher() {
			propIsWatching = true;
			propWatcher.EnableRaisingEvents = true;
		}

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public override void StopWatcher() {
			propIsWatching = false;
			propWatcher.EnableRaisingEvents = false;
		}

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public override PlayerItem ProbeWatcher () {
			if (IsPlayerRunning()) {
				PlayerItem result = new PlayerItem();
				
				String[] lines = ReadWatchedFileIntoStrings();
				result.CurrentItem = GetMediaDataFromStrings(lines);
				// The acquisition time is the file's last write time, not the time of the probe.
				result.AcquisitionTime = File.GetLastWriteTime(
					Environment.ExpandEnvironmentVariables(PATH) + FILE);
				return result;
			}
			return null;
		}
    #endregion

    #region IDisposable
    /// <summary>
    /// This is sealed, so subclasses extend cleanup by overriding Dispose(bool) instead.
    /// </summary>
    public sealed override void Dispose() {
      Dispose(true);
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (propWatcher != null) {
          propWatcher.Dispose();
        }
        // Finalization is suppressed only on the explicit disposing path.
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }
    #endregion

    #region FileWatchingEvents
    private void WatchedFileChanged(Object sender, FileSystemEventArgs e) {
      // Raising is switched off while probing so the reads of the file do not overlap with further
      // change events; it is switched back on afterwards, even when nothing was reported or the
      // probe failed, unless the watcher was stopped meanwhile.
      this.propWatcher.EnableRaisingEvents = false;
      try {
        var result = this.ProbeWatcher();
        if (result != null && this.MediaChangedEvent != null) {
          this.MediaChangedEvent(this, result);
        }
      } finally {
        this.propWatcher.EnableRaisingEvents = this.propIsWatching;
      }
		}
    #endregion

		#region Reading the Infofile
		private static String[] ReadWatchedFileIntoStrings () {
			String allTxt = String.Empty;
			if (File.Exists(Environment.ExpandEnvironmentVariables(PATH) + FILE)) {
				Boolean fileRead = false;
				Int32 attempts = 0;
				// An IOException, typically while the plug-in still holds the file open for
				// writing, retries after a short wait, up to READ_ATTEMPTS times and only while
				// the file is there; giving up, or any other exception, ends the loop and leaves
				// the text empty.
				while (fileRead == false) {
					try {
						using (FileStream fileStream = new FileStream(
							Environment.ExpandEnvironmentVariables(PATH) 
							+ FILE, FileMode.Open, FileAccess.Read, FileShare.Read))
						using (StreamReader sr = new StreamReader(fileStream)) {

							allTxt = sr.ReadToEnd();
						}

						fileRead = true;
					}
					catch (IOException) {
						if (++attempts == READ_ATTEMPTS || !File.Exists(Environment.ExpandEnvironmentVariables(PATH) + FILE)) {
							fileRead = true;
						} else {
							Thread.Sleep(READ_RETRY_DELAY);
						}
					}
					catch {
						fileRead = true;
					}
				}
			}

			// Missing or unreadable text yields an empty array, so parsing returns a MediaItem
			// with no fields set, and blank lines between entries are dropped.
			return allTxt.Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

    private static MediaItem GetMediaDataFromStrings(String[] strings) {
			MediaItem result = new MediaItem();

			foreach (String s in strings) {
				// Tags are matched as ordinal prefixes, and the value is everything after the
				// first colon, so "Title:Song" gives "Song" and "Author: A" keeps the leading
				// space. A line without a colon keeps its whole text, because IndexOf returns -1.
				// If a tag repeats, the last line wins.
				if (s.StartsWith(TAG_AUTHOR, StringComparison.Ordinal)) {
					result.Author = s.Substring(s.IndexOf(':') + 1);
				}

				if (s.StartsWith(TAG_TITLE, StringComparison.Ordinal)) {
					result.Title = s.Substring(s.IndexOf(':') + 1);
				}
				if (s.StartsWith(TAG_ALBUM, StringComparison.Ordinal)) {
					result.Album = s.Substring(s.IndexOf(':') + 1);
				}
				if (s.StartsWith(TAG_FILE, StringComparison.Ordinal)) {
					result.File = s.Substring(s.IndexOf(':') + 1);
				}
			}
			return result;
		}
		#endregion
	}
}
