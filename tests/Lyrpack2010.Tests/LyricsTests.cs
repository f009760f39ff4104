namespace Lyrpack2010.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Lyrpack2010.Architecture.LyricsLocating;
    using Lyrpack2010.Architecture.LyricsLocating.BuiltInLyricsLocator;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Xunit;

    public class LyricsTests
    {
        private const string Lyrics = "La la la\nSecond line";

        private static MediaItem NewSong()
        {
            return new MediaItem { Author = "Artist " + Guid.NewGuid(), Title = "Song One" };
        }

        private static MediaItem SavedSong()
        {
            MediaItem song = NewSong();
            Assert.True(new LocalLocator().SaveLyrics(song, new LyricsItem { Lyrics = Lyrics }));
            return song;
        }

        [Fact]
        public void SavedLyricsAreFoundLocallyBySearch()
        {
            MediaItem song = SavedSong();
            var events = new List<string>();
            var done = new ManualResetEventSlim();

            // Without a Dispatcher: Mono's Dispatcher.Invoke across threads is not implemented, so
            // the events come on the search thread.
            using (var locator = new LyricsLocator())
            {
                locator.LyricsSearchStarted += () => events.Add("started");
                locator.LyricsFound += found => events.AddRange(found.Select(item => item.Provider + ": " + item.Lyrics + ", local " + item.LyricsAreLocal));
                locator.LyricsSearchComplete += all => { events.Add("complete " + all.Count); done.Set(); };

                locator.StartLocating(song);

                Assert.True(done.Wait(10000));
                Assert.False(locator.IsSearching);
                Assert.Equal(new[] { "started", "Local Lyrics: " + Lyrics + ", local True", "complete 1" }, events);
                Assert.Same(locator.LyricsCache[0], locator.LyricsCache.Find("Local Lyrics", Lyrics));
                Assert.Null(locator.LyricsCache.Find("Lyrics007", Lyrics));
            }
        }

        [Fact]
        public void StopLocatingAbortsTheSearch()
        {
            var inFound = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var aborted = new ManualResetEventSlim();
            var completed = false;

            using (var locator = new LyricsLocator())
            {
                locator.LyricsFound += found => { inFound.Set(); release.Wait(10000); };
                locator.LyricsSearchComplete += all => completed = true;
                locator.LyricsSearchAborted += () => aborted.Set();

                locator.StartLocating(SavedSong());
                Assert.True(inFound.Wait(10000));
                locator.StopLocating();
                Assert.False(locator.IsSearching);
                release.Set();

                Assert.True(aborted.Wait(10000));
                Thread.Sleep(200);
                Assert.False(completed);
                Assert.Empty(locator.LyricsCache);
            }
        }

        [Fact]
        public void LocalLocatorFindsOnlyTheSavedSongAndSavesNoSongWithoutTitle()
        {
            var local = new LocalLocator();
            MediaItem song = SavedSong();

            LyricsItem found = local.FindLyrics(song).Single();
            Assert.Equal(Lyrics, found.Lyrics);
            Assert.True(found.HasValidLyrics && found.LyricsAreLocal);
            Assert.Empty(local.FindLyrics(new MediaItem { Author = song.Author, Title = "Song Two" }));

            var untitled = new MediaItem { Author = song.Author };
            Assert.False(local.SaveLyrics(untitled, new LyricsItem { Lyrics = Lyrics }));
            Assert.Empty(local.FindLyrics(untitled));
        }

        [Fact]
        public void LocatorCollectionLoadsThePlugInsWithLocalLast()
        {
            using (var locators = new LyricsLocatorCollection())
            {
                Assert.Equal(
                    new[] { "Absolute Lyrics", "AZ Lyrics Universe", "Lyrics007", "Local Lyrics" },
                    locators.Select(locator => locator.Provider));
                Assert.Equal("AZLyricsLocator", locators["AZ Lyrics Universe"].GetType().Name);
                Assert.Null(locators["Unknown"]);
            }

            using (var locators = new WithoutPlugIns())
            {
                Assert.IsType<LocalLocator>(locators.Single());
            }
        }

        private sealed class WithoutPlugIns : LyricsLocatorCollection
        {
            public override string AssemblySource
            {
                get { return Path.Combine(Path.GetTempPath(), "missing", "Lyrpack2010.LyricsLocator.dll"); }
            }
        }
    }
}
