namespace Lyrpack2010.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Lyrpack2010.Player.Watcher;
    using Xunit;

    /// <summary>
    /// The players through the player stand-in (stubs/player.sh), in a user folder of their own.
    /// </summary>
    public sealed class PlayerTests : IDisposable
    {
        private static readonly string[] Players = { "winamp", "MediaMonkey", "wmplayer", "iTunes" };

        private readonly string lyrpackFolder;
        private readonly BlockingCollection<string> reports = new BlockingCollection<string>();

        public PlayerTests()
        {
            string userProfile = Path.Combine(Path.GetTempPath(), "player-user-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("USERPROFILE", userProfile);
            this.lyrpackFolder = Path.Combine(userProfile, "AppData", "Local", "Lyrpack");
            Player("winamp", "stop");
        }

        public void Dispose()
        {
            foreach (string player in Players)
            {
                Player(player, "stop");
            }
        }

        private static void Player(params string[] args)
        {
            using (Process script = Process.Start("bash", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "player.sh") + "\" " + string.Join(" ", args.Select(arg => "\"" + arg + "\""))))
            {
                script.WaitForExit();
            }
        }

        private PlayerWatcher StartWatching()
        {
            var watcher = new PlayerWatcher(Dispatchers.UiThread);
            watcher.PlayerMediaChanged += (player, item) =>
                this.reports.Add(player.PlayerName + ": " + item.CurrentItem.Author + " - " + item.CurrentItem.Title);
            watcher.StartWatching();
            return watcher;
        }

        private string NextReport()
        {
            string report;
            return this.reports.TryTake(out report, 10000) ? report : "no report";
        }

        private void AssertNoReport()
        {
            string report;
            Assert.False(this.reports.TryTake(out report, 2500), report);
        }

        [Fact]
        public void EachNewSongIsReportedOnceUntilWatchingStops()
        {
            using (PlayerWatcher watcher = this.StartWatching())
            {
                Assert.Equal(
                    new[] { "iTunes", "MediaMonkey", "Winamp", "Windows Media Player" },
                    watcher.Select(player => player.PlayerName).OrderBy(name => name));

                Player("winamp", "Artist A", "Song One");
                Assert.Equal("Winamp: Artist A - Song One", this.NextReport());
                Player("winamp", "Artist A", "Song Two");
                Assert.Equal("Winamp: Artist A - Song Two", this.NextReport());
                Player("winamp", "Artist A", "Song Two");
                this.AssertNoReport();

                watcher.StopWatching();
                Player("winamp", "Artist B", "Song Three");
                this.AssertNoReport();
            }
        }

        [Theory]
        [InlineData("wmplayer", "Windows Media Player")]
        [InlineData("iTunes", "iTunes")]
        [InlineData("MediaMonkey", "MediaMonkey")]
        public void EachPlayerIsReportedThroughItsWatcher(string process, string playerName)
        {
            using (this.StartWatching())
            {
                Player(process, "Artist C", "Song Four", "Album");
                Assert.Equal(playerName + ": Artist C - Song Four", this.NextReport());
            }
        }

        [Fact]
        public void NoRunningPlayerGivesNoReport()
        {
            File.WriteAllText(Path.Combine(this.lyrpackFolder, "WinampPlugIn.dat"), "artist:Artist D\ntitle:Song Five\n");

            using (this.StartWatching())
            {
                this.AssertNoReport();
            }

            Assert.Null(new WinampPlayerWatcher().ProbeWatcher());
        }

        [Fact]
        public void TagLinesAreReadFromTheFirstColon()
        {
            Player("winamp", "Artist E", "Song Six");
            Player("wmplayer", "Artist E", "Song Six");
            File.WriteAllText(Path.Combine(this.lyrpackFolder, "WinampPlugIn.dat"), "artist:AC:DC\ntitle:\n");
            File.WriteAllText(Path.Combine(this.lyrpackFolder, "WindowsMediaPlayerPlugIn.dat"), "Author\nTitle:Intro: Part 1\n");

            MediaItem winamp = new WinampPlayerWatcher().ProbeWatcher().CurrentItem;
            Assert.Equal("AC:DC", winamp.Author);
            Assert.Equal(string.Empty, winamp.Title);
            Assert.Null(winamp.Album);

            MediaItem windowsMediaPlayer = new WindowsMediaPlayerWatcher().ProbeWatcher().CurrentItem;
            Assert.Equal("Author", windowsMediaPlayer.Author);
            Assert.Equal("Intro: Part 1", windowsMediaPlayer.Title);
        }

        [Fact]
        public void AProbeGivesUpOnAFileThePlayerKeepsLocked()
        {
            Player("winamp", "Artist F", "Song Seven");
            Player("wmplayer", "Artist F", "Song Seven");

            foreach (PlayerWatcherBase watcher in new PlayerWatcherBase[] { new WinampPlayerWatcher(), new WindowsMediaPlayerWatcher() })
            {
                string file = Path.Combine(this.lyrpackFolder, watcher is WinampPlayerWatcher ? "WinampPlugIn.dat" : "WindowsMediaPlayerPlugIn.dat");
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    PlayerItem probed = null;
                    var probe = new Thread(() => probed = watcher.ProbeWatcher());
                    probe.Start();
                    Assert.True(probe.Join(5000), watcher.PlayerName);
                    Assert.Null(probed.CurrentItem.Title);
                }

                Assert.Equal("Song Seven", watcher.ProbeWatcher().CurrentItem.Title);
            }
        }

        [Fact]
        public void ITunesIsFollowedThroughItsPlayEventAndAcrossARestart()
        {
            var watcher = new ITunesPlayerWatcher();
            Player("iTunes", "Artist G", "Song Eight");
            Assert.Equal("Song Eight", watcher.ProbeWatcher().CurrentItem.Title);

            watcher.MediaChanged += (player, item) => this.reports.Add(item.CurrentItem.Title);
            Player("iTunes", "Artist G", "Song Nine");
            Assert.Equal("Song Nine", this.NextReport());

            Player("iTunes", "stop");
            Player("iTunes", "Artist G", "Song Ten");
            Assert.Equal("Song Ten", watcher.ProbeWatcher().CurrentItem.Title);
        }
    }
}
