namespace Lyrpack2010.Player.Watcher
{
  using System;
  using System.Diagnostics;
  using System.Linq;
  using System.Runtime.InteropServices;

  using iTunesLib;

  using Lyrpack2010.Architecture.PlayerWatching;

  /// <summary>
  /// A watcher for iTunes.
  /// </summary>
  public class ITunesPlayerWatcher : PlayerWatcherBase
  {
    Process propITunesInstance;
    iTunesApp propITunesApp;

    public ITunesPlayerWatcher()
      : base()
    {
    }

    public override event Action<PlayerWatcherBase, PlayerItem> MediaChanged;

    /// <summary>
    /// The host matches this name against running processes, so it must stay the executable name
    /// without extension.
    /// </summary>
    public override string PlayerProcessName
    {
      get { return "iTunes"; }
    }

    public override string PlayerProcessDescription
    {
      get { return "iTunes"; }
    }

    public override string PlayerName
    {
      get { return "iTunes"; }
    }

    /// <summary>
    /// Probes the watcher.
    /// </summary>
    /// <returns>The item currently playing, or <c>null</c> if there is none.</returns>
    public override PlayerItem ProbeWatcher()
    {
      if (this.IsPlayerRunning())
      {
        // The COM application object is created only after the player is found running, and
        // reused by later probes while that run of the player lasts; a player closed and started
        // again gets a new one.
        if (propITunesApp == null || propITunesInstance == null || propITunesInstance.HasExited)
        {
          propITunesInstance = Process.GetProcessesByName(this.PlayerProcessName).FirstOrDefault();
          propITunesApp = new iTunesAppClass();
          propITunesApp.OnPlayerPlayEvent += this.OnPlayerPlayEvent;
        }

        // CurrentTrack is null when nothing is loaded; the probe then falls through and returns
        // null.
        if (propITunesApp.CurrentTrack != null)
        {
          MediaItem media = new MediaItem();
          // Each read of CurrentTrack returns a COM object, so one reference is kept for all three
          // fields.
          IITTrack track = propITunesApp.CurrentTrack;

          media.Album = track.Album;
          media.Author = track.Artist;
          media.Title = track.Name;

          PlayerItem playerItem = new PlayerItem();
          // Local time, taken when the track is read rather than when playback started.
          playerItem.AcquisitionTime = DateTime.Now;
          playerItem.CurrentItem = media;

          return playerItem;
        }
      }

      return null;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public sealed override void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (propITunesInstance != null)
        { propITunesInstance.Dispose(); }

        if (propITunesApp != null && Marshal.IsComObject(propITunesApp))
        { Marshal.ReleaseComObject(propITunesApp); }

        // Take yourself off the Finalization queue to prevent finalization code for this object from executing a second time.
        GC.SuppressFinalize(this);

        base.Dispose();
      }
    }

    /// <summary>
    /// Called by the instance of iTunes when playback starts.
    /// </summary>
    /// <param name="iTrack">The track playing.</param>
    void OnPlayerPlayEvent(object iTrack)
    {
      // Listeners may receive null here if the player stopped or closed before the probe ran.
      PlayerItem pi = ProbeWatcher();

      if (this.MediaChanged != null)
      {
        this.MediaChanged(this, pi);
      }
    }
  }
}
