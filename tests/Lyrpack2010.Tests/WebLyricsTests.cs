namespace Lyrpack2010.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using Lyrpack2010.Architecture;
    using Lyrpack2010.Architecture.LyricsLocating;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Lyrpack2010.LyricsLocator;
    using Lyrpack2010.StandIns;
    using Xunit;

    /// <summary>
    /// The lyrics sites, through the lyrics-site stand-in used as the web proxy.
    /// </summary>
    public sealed class WebLyricsTests : IDisposable
    {
        private const int ProxyPort = 8733;
        private const string Expected = "Line one\nLine two\n\nLine three\n";
        private static readonly MediaItem Song = new MediaItem { Author = "The Who", Title = "Who's Next?" };

        private readonly string pages = Path.Combine(Path.GetTempPath(), "lyrics-pages-" + Guid.NewGuid());
        private readonly HttpListener proxy;
        private readonly IWebProxy formerProxy = WebRequest.DefaultWebProxy;

        public WebLyricsTests()
        {
            this.proxy = LyricsSiteStandIn.Start(ProxyPort, this.pages);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ProxyPort, true);
        }

        public void Dispose()
        {
            this.proxy.Close();
            WebRequest.DefaultWebProxy = this.formerProxy;
            Directory.Delete(this.pages, true);
        }

        public static TheoryData<LyricsLocatorBase, string, string> Sites()
        {
            return new TheoryData<LyricsLocatorBase, string, string>
            {
                {
                    new AbsoluteLyricsLocator(),
                    "th.absolutelyrics.com/lyrics/view/the_who/whos_next,3f/index.html",
                    "<html><div id=\"realtext\"><p style=\"margin: 0px; border-left: 1px dotted silver; padding-left: 5px; padding-top:10px; padding-bottom:10px;\" onmouseover=\"this.style.background='#f7f7f7';\" onmouseout=\"this.style.background='white';\">LINE ONE<br />line two</p>"
                    + "<p style=\"margin: 0px; border-left: 1px dotted silver; padding-left: 5px; padding-top:10px; padding-bottom:10px;\" onmouseover=\"this.style.background='#f7f7f7';\" onmouseout=\"this.style.background='white';\">line three</p></div><!-- poisemedia --></html>"
                },
                {
                    new AZLyricsLocator(),
                    "www.azlyrics.com/lyrics/thewho/whosnext.html",
                    "<html><b>\"Who's Next?\"</b><br>\nLINE ONE<br>\nline two<br>\n<br>\n<i>line three</i><br><br>Submit corrections</html>"
                },
                {
                    new Lyrics007Locator(),
                    "www.lyrics007.com/The Who Lyrics/Whos Next Lyrics.html",
                    "<script>a</script><script>b</script><script>c</script>\nLINE ONE<br>\nline two<br>\n<br>\nline three<br>\n<script type=\"text/javascript\">d</script>"
                },
            };
        }

        [Theory]
        [MemberData(nameof(Sites))]
        public void FindLyricsCutsTheLyricsOutOfTheSongsPage(LyricsLocatorBase site, string address, string page)
        {
            Assert.Empty(site.FindLyrics(Song));
            this.WritePage(address, page);

            LyricsItem found = site.FindLyrics(Song).Single();
            Assert.Equal(site.Provider, found.Provider);
            Assert.Equal(Expected, found.Lyrics);
            Assert.True(found.HasValidLyrics);
            Assert.Empty(site.FindLyrics(new MediaItem { Author = Song.Author }));
            Assert.Empty(site.FindLyrics(new MediaItem { Title = Song.Title }));
        }

        [Fact]
        public void SearchSkipsTheSitesWithoutInternet()
        {
            foreach (object[] site in Sites())
            {
                this.WritePage((string)site[1], (string)site[2]);
            }

            Assert.Single(new AZLyricsLocator().FindLyrics(Song));
            Assert.False(SharedMethods.HasInternetConnection());

            var complete = new ManualResetEventSlim();
            using (var locator = new LyricsLocator())
            {
                locator.LyricsSearchComplete += all => complete.Set();
                locator.StartLocating(Song);

                Assert.True(complete.Wait(10000));
                Assert.Empty(locator.LyricsCache);
            }
        }

        private void WritePage(string address, string page)
        {
            string file = Path.Combine(this.pages, address);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, page);
        }
    }
}
