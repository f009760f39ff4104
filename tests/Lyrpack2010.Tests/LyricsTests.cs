namespace Lyrpack2010.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Threading;
    using Lyrpack2010.Architecture.LyricsLocating;
    using Lyrpack2010.Architecture.LyricsLocating.BuiltInLyricsLocator;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Xunit;

    public class LyricsTests
    {
        private static MediaItem NewSong()
        {
            return new MediaItem { Author = "Artist " + Guid.NewGuid(), Title = "Song One" };
        }

        [Fact]
        public void SavedLyricsAreFoundLocallyBySearch()
        {
            MediaItem song = NewSong();
            Assert.True(new LocalLocator().SaveLyrics(song, new LyricsItem { Lyrics = "La la la" }));

            var events = new List<string>();
            var done = new ManualResetEventSlim();
            using (var locator = new LyricsLocator())
            {
                locator.LyricsSearchStarted += () => events.Add("started");
                locator.LyricsFound += found =>
                {
                    foreach (LyricsItem item in found)
                    {
                        events.Add("found " + item.Lyrics + " local " + item.LyricsAreLocal);
                    }
                };
                locator.LyricsSearchComplete += all => { events.Add("complete " + all.Count); done.Set(); };

                locator.StartLocating(song);
                Assert.True(done.Wait(10000));
                Assert.False(locator.IsSearching);
                Assert.Equal(new[] { "started", "found La la la local True", "complete 1" }, events);
            }
        }
    }
}
