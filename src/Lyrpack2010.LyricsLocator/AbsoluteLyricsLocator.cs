/*
 * Looks up lyrics for a media item on the Absolute Lyrics site by turning its author and title
 * into a page URL, downloading that page and cutting the lyrics out of the HTML between two
 * markers. FindLyrics drives the chain BuildUrlRequestString,
 * DownloadPossibleLyricsWebpageAsString, ParseLyricsFromHtml and CapitaliseLine, and any exception
 * along that path leaves the returned list empty. Saving is not supported, so SaveLyrics returns
 * false.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lyrpack2010.Architecture.LyricsLocating;
using Lyrpack2010.Architecture.PlayerWatching;

#endregion

namespace Lyrpack2010.LyricsLocator
{
    public class AbsoluteLyricsLocator : LyricsLocatorBase
    {
        #region Private Constants

        private const string PROVIDER = "Absolute Lyrics";
        private const string PROVIDER_URL = "http://th.absolutelyrics.com";
        private const string LYRICS = "lyrics/view";

        private const string END_P = "</p>";
        private const string END_DIV = "</div>";
        private const string SBR = "<br />";
        private const string REAL_TEXT = "<div id=\"realtext\">";
        
        /// <summary>
        /// ParseLyricsFromHtml lowercases the page before matching, so this marker and the others
        /// only match while they stay entirely lowercase.
        /// </summary>
        private const string PARA_TEXT = "<p style=\"margin: 0px; border-left: 1px dotted silver; padding-left: 5px; padding-top:10px; padding-bottom:10px;\" onmouseover=\"this.style.background='#f7f7f7';\" onmouseout=\"this.style.background='white';\">";
        
        private const string POISE_TEXT = "<!-- poisemedia -->";

        #endregion

        #region Overrides

        public override bool CanSaveLyrics
        {
            get { return false; }
        }

        public override string Provider
        {
            get { return PROVIDER; }
        }

        public override string ProviderSource
        {
            get { return PROVIDER_URL; }
        }

        public override IEnumerable<LyricsItem> FindLyrics(MediaItem media)
        {
            var list = new List<LyricsItem>();

            // A missing title or author returns an empty list without any network request.
            if (media != null && media.Title != null && media.Author != null)
            {
                try
                {
                    var lyricsItem = new LyricsItem(PROVIDER);

                    string url = BuildUrlRequestString(media);
                    string html = DownloadPossibleLyricsWebpageAsString(url);

                    lyricsItem.Lyrics = ParseLyricsFromHtml(media, html);

                    // Only a non-empty result is added, and HasValidLyrics is set on the same
                    // object after it joins the list.
                    if (!string.IsNullOrEmpty(lyricsItem.Lyrics))
                    {
                        list.Add(lyricsItem);
                        lyricsItem.HasValidLyrics = true;
                    }
                }
                catch
                {
                    // nothing requiring attention!
                }
            }

            return list;
        }

        public override bool SaveLyrics(MediaItem media, LyricsItem lyrics)
        {
            return false;
        }

        #endregion

        #region Private Static Methods

        private static string DownloadPossibleLyricsWebpageAsString(string url)
        {
            string retVal = string.Empty;

            var webRequest = System.Net.WebRequest.Create(url);
            // Timeout bounds the wait in GetResponse, which throws on expiry and ends up in
            // FindLyrics' catch.
            webRequest.Timeout = RequestTimeout;

            var webResponse = webRequest.GetResponse();
            using (var stream = webResponse.GetResponseStream())
            {
                using (var streamReader = new StreamReader(stream))
                {
                    retVal = streamReader.ReadToEnd();
                }

                webResponse.Close();
            }

            return retVal;
        }

        private static string ParseLyricsFromHtml(MediaItem media, string html)
        {
            // Lowercasing makes the marker searches case-insensitive, but it also lowercases the
            // lyrics, so CapitaliseLine restores only the first letter of each line.
            string lyrics = html.ToLower(CultureInfo.InvariantCulture);

            int pos = lyrics.IndexOf(REAL_TEXT, StringComparison.Ordinal);

            if (pos >= 0)
            {
                lyrics = lyrics.Substring(pos);

                // The end marker is searched only after the start marker, so a poisemedia comment
                // earlier in the page is ignored; if either marker is missing the result is empty.
                pos = lyrics.IndexOf(POISE_TEXT, StringComparison.Ordinal);

                if (pos >= 0)
                {
                    lyrics = lyrics.Substring(0, pos);

                    lyrics = lyrics.Replace(REAL_TEXT, string.Empty);
                    lyrics = lyrics.Replace(PARA_TEXT, string.Empty);
                    lyrics = lyrics.Replace(POISE_TEXT, string.Empty);

                    // For example, "hello<br />world</p>" becomes "hello", newline, "world", then
                    // two newlines, and Trim drops the trailing pair.
                    lyrics = lyrics.Replace(SBR, Environment.NewLine);
                    lyrics = lyrics.Replace(END_DIV, string.Empty);
                    lyrics = lyrics.Replace(END_P, Environment.NewLine + Environment.NewLine);

                    lyrics = lyrics.Trim();

                    // StringSplitOptions.None keeps empty entries, so the blank line between
                    // paragraphs survives and CapitaliseLine turns it back into a newline.
                    var list = new List<string>(lyrics.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
                    lyrics = string.Empty;

                    list.ForEach(line => lyrics += CapitaliseLine(line));

                    return lyrics;
                }
            }

            return string.Empty;
        }

        private static string BuildUrlRequestString(MediaItem media)
        {
            // For example, author "Guns N' Roses" and title "Why?" become
            // ".../lyrics/view/guns_n_roses/why,3f/" after the replacements and lowercasing below.
            var url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}/", PROVIDER_URL, LYRICS, media.Author, media.Title);

            url = url.Replace(" ", "_");
            url = url.Replace("'", string.Empty);
            url = url.Replace("(", string.Empty);
            url = url.Replace(")", string.Empty);

            // special case for question mark - the site encodes it as ",3f"
            url = url.Replace("?", ",3f");

            url = url.ToLower(CultureInfo.InvariantCulture);

            return url;
        }

        /// <summary>
        /// A non-empty line comes back with its first character upper-cased and a newline appended;
        /// an empty line becomes a single newline; null is returned unchanged, so the joined lyrics
        /// end with a newline.
        /// </summary>
        private static string CapitaliseLine(string line)
        {
            if (!string.IsNullOrEmpty(line) && line.Length > 0)
            {
                string retVal = line[0].ToString().ToUpperInvariant();
                retVal = retVal.Insert(1, line.Substring(1) + Environment.NewLine);

                return retVal;
            }

            if (line != null && line.Length == 0)
            {
                return Environment.NewLine;
            }

            return line;
        }

        #endregion
    }
}
