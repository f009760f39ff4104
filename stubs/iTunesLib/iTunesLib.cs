// Stand-in for iTunes' COM interop library (iTunesLib): iTunes is a host program that cannot run
// here. The current track is what the player stand-in (stubs/player.sh) wrote for iTunes: the
// file %USERPROFILE%/AppData/Local/Lyrpack/iTunes.dat with the artist, the name and the album on
// three lines. No file means no current track. Like the COM object it stands for, an application
// object belongs to the run of iTunes that was running when it was made: it raises
// OnPlayerPlayEvent when that run starts a song (the file is written), and once that run has
// ended, reading it fails as a call to a server that has gone away does.
namespace iTunesLib
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Runtime.InteropServices;

  public delegate void PlayerPlayEventHandler(object iTrack);

  public interface IITTrack
  {
    string Album { get; }

    string Artist { get; }

    string Name { get; }
  }

  public interface iTunesApp
  {
    event PlayerPlayEventHandler OnPlayerPlayEvent;

    IITTrack CurrentTrack { get; }
  }

  public class iTunesAppClass : iTunesApp
  {
    private const int ServerUnavailable = unchecked((int)0x800706BA);

    private readonly Process player = Process.GetProcessesByName("iTunes").FirstOrDefault();
    private readonly FileSystemWatcher trackWatcher = new FileSystemWatcher(Folder, "iTunes.dat");

    public iTunesAppClass()
    {
      this.trackWatcher.Changed += (sender, e) =>
      {
        PlayerPlayEventHandler handler = this.OnPlayerPlayEvent;
        if (handler != null && this.IsPlayerAlive)
        {
          handler(this.CurrentTrack);
        }
      };
      this.trackWatcher.EnableRaisingEvents = true;
    }

    public event PlayerPlayEventHandler OnPlayerPlayEvent;

    public IITTrack CurrentTrack
    {
      get
      {
        if (!this.IsPlayerAlive)
        {
          throw new COMException("The RPC server is unavailable.", ServerUnavailable);
        }

        string file = Path.Combine(Folder, "iTunes.dat");
        if (!File.Exists(file))
        {
          return null;
        }

        string[] lines = File.ReadAllLines(file);
        return new Track(lines[0], lines[1], lines[2]);
      }
    }

    private static string Folder
    {
      get { return Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE") ?? string.Empty, "AppData", "Local", "Lyrpack"); }
    }

    private bool IsPlayerAlive
    {
      get { return this.player != null && !this.player.HasExited; }
    }

    private sealed class Track : IITTrack
    {
      public Track(string artist, string name, string album)
      {
        this.Artist = artist;
        this.Name = name;
        this.Album = album;
      }

      public string Album { get; private set; }

      public string Artist { get; private set; }

      public string Name { get; private set; }
    }
  }
}
