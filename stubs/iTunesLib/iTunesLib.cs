// Stand-in for iTunes' COM interop library (iTunesLib): iTunes is a host program that cannot run
// here. The current track is what the player stand-in (stubs/player.sh) wrote for iTunes: the
// file %USERPROFILE%/AppData/Local/Lyrpack/iTunes.dat with the artist, the name and the album on
// three lines. No file means no current track.
namespace iTunesLib
{
  using System;
  using System.IO;

  public interface IITTrack
  {
    string Album { get; }

    string Artist { get; }

    string Name { get; }
  }

  public interface iTunesApp
  {
    IITTrack CurrentTrack { get; }
  }

  public class iTunesAppClass : iTunesApp
  {
    public IITTrack CurrentTrack
    {
      get
      {
        string file = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE") ?? string.Empty, "AppData", "Local", "Lyrpack", "iTunes.dat");
        if (!File.Exists(file))
        {
          return null;
        }

        string[] lines = File.ReadAllLines(file);
        return new Track(lines[0], lines[1], lines[2]);
      }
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
