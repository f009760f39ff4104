/*
 * Fetches song lyrics from a lyrics website by turning the media item's author and title into a
 * page address, downloading that page and cutting the lyrics out of its HTML. FindLyrics drives
 * the path: BuildUrlRequestString (with EscapeName) makes the address,
 * DownloadPossibleLyricsWebpageAsString reads the page, and ParseLyricsFromHtml extracts and
 * reformats the text line by line through CapitaliseLine. Saving back to the provider is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using Lyrpack2010.Architecture.LyricsLocating;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.LyricsLocator
{
    public class Lyrics007Locator : LyricsLocatorBase
    {
        private const string PROVIDER = "Lyrics007";

        private const string PROVIDERURL = "http://www.lyrics007.com";

        private const string LYRICS = "Lyrics";
        private const string HTML = "html";
        private const string BR = "<br>";
        private const string SBR = "<br />";

        private const string ENDSCRIPT = "</script>";
        private const string STARTSCRIPT = "<script type=\"text/javascript\">";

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
            get { return PROVIDERURL; }
        }

        /// <summary>
        /// Returns at most one item. The list is empty when media, title or author is null, when
        /// any step throws, or when parsing yields an empty string.
        /// </summary>
        public override IEnumerable<LyricsItem> FindLyrics(MediaItem media)
        {
            var lyricsList = new List<LyricsItem>();

            if (media != null && media.Title != null && media.Author != null)
            {
                try
                {
                    var item = new LyricsItem(PROVIDER);
                    string url = BuildUrlRequestString(media);
                    string webpage = DownloadPossibleLyricsWebpageAsString(url);
                    item.Lyrics = ParseLyricsFromHtml(media, webpage);

                    // The item is only added, and only marked valid, when parsing produced text.
                    if (!string.IsNullOrEmpty(item.Lyrics))
                    {
                        lyricsList.Add(item);
                        item.HasValidLyrics = true;
                    }
                }
                catch
                {
                    // Eat any exceptions, the method will return failure.
                }
            }

            return lyricsList;
        }

        public override bool SaveLyrics(MediaItem media, LyricsItem lyrics)
        {
            return false;
        }

        private static string DownloadPossibleLyricsWebpageAsString(string url)
        {
            string webpageHtml = string.Empty;

            var request = WebRequest.Create(url);
            request.Timeout = RequestTimeout;

            // Failures such as a timeout or an HTTP error throw here and are absorbed by the catch
            // in FindLyrics.
            WebResponse response = request.GetResponse();

            using (Stream webpageStream = response.GetResponseStream())
            {
                using (var reader = new StreamReader(webpageStream))
                {
                    webpageHtml = reader.ReadToEnd();
                }

                response.Close();
            }

            return webpageHtml;
        }

        /// <summary>
        /// The lyrics are taken to sit after the third "&lt;/script&gt;" and before the next
        /// opening script tag. With fewer than three closing tags, or no opening tag after the
        /// third, an empty string is returned.
        /// </summary>
        private static string ParseLyricsFromHtml(MediaItem media, string html)
        {
            // Lowercasing lets the lowercase marker constants match tags in any case, but it also
            // lowercases the lyrics, so only the first letter of each line is restored later.
            string lyrics = html.ToLower(CultureInfo.InvariantCulture);
            int pos = lyrics.IndexOf(ENDSCRIPT, StringComparison.Ordinal);

            // If it was possible to parse the html webpage and find lyrics for the requested song and the lyrics is missing
            // the webpage will print a message and then use the javascript of "ENDSCRIPT" again!
            if (pos >= 0)
            {
                pos = lyrics.IndexOf(ENDSCRIPT, pos + 1, StringComparison.Ordinal);
            }

            if (pos >= 0)
            {
                pos = lyrics.IndexOf(ENDSCRIPT, pos + 1, StringComparison.Ordinal);
            }

            if (pos >= 0)
            {
                // Keeps only what follows the third closing tag, so the next search finds the
                // first opening script tag after it.
                lyrics = lyrics.Substring(pos + ENDSCRIPT.Length);
                pos = lyrics.IndexOf(STARTSCRIPT, StringComparison.Ordinal);

                if (pos >= 0)
                {
                    lyrics = lyrics.Substring(0, pos);
                    // Both tag forms are removed, while the real line breaks in the text stay and
                    // drive the split below.
                    lyrics = lyrics.Replace(SBR, string.Empty);
                    lyrics = lyrics.Replace(BR, string.Empty);
                    lyrics = lyrics.Trim();

                    // Where Environment.NewLine is "\r\n", "a\r\nb\rc" splits into "a", "b" and
                    // "c", so a bare carriage return also ends a line.
                    var lines = new List<string>(lyrics.Split(new[] { Environment.NewLine, "\r" }, StringSplitOptions.None));
                    lyrics = string.Empty;
                    // Each line gets a newline appended, so the result always ends with one.
                    lines.ForEach(line => lyrics += CapitaliseLine(line));

                    return lyrics;
                }
            }

            return string.Empty;
        }

        private static string BuildUrlRequestString(MediaItem media)
        {
            // Example: http://www.lyrics007.com/Bomfunk%20Mc%27s/Freestyler%20Lyrics.html
            var url = string.Format(CultureInfo.InvariantCulture, "{0}/{1} {2}/{3} {2}.{4}", PROVIDERURL, EscapeName(media.Author), LYRICS, EscapeName(media.Title), HTML);
            // These removals run on the whole formatted address. The fixed site part contains none
            // of these characters, so only the names change: "Don't Stop (Live)?" becomes "Dont
            // Stop Live".
            url = url.Replace("'", string.Empty);

            url = url.Replace("(", string.Empty);
            url = url.Replace(")", string.Empty);

            url = url.Replace("?", string.Empty);
            return url;
        }

        /// <summary>
        /// Escapes the characters that would end or split a name in the address, so that "AC/DC"
        /// or "#9 Dream" reach the site whole.
        /// </summary>
        private static string EscapeName(string name)
        {
            // "%" is escaped first, so the "%" characters added by the later replacements are not
            // escaped again: "AC/DC" becomes "AC%2FDC", not "AC%252FDC".
            return name.Replace("%", "%25").Replace("#", "%23").Replace("&", "%26").Replace("/", "%2F");
        }

        /// <summary>
        /// Upper-cases the first character with invariant rules and appends a newline, so "hello"
        /// becomes "Hello" followed by Environment.NewLine. An empty line becomes just a newline,
        /// and null is returned unchanged.
        /// </summary>
        private static string CapitaliseLine(string line)
        {
            if (!string.IsNullOrEmpty(line) && line.Length > 0)
            {
                string capitalises = line[0].ToString().ToUpperInvariant();
                capitalises = capitalises.Insert(1, line.Substring(1) + Environment.NewLine);

                return capitalises;
            }
            
            if (line != null && line.Length == 0)
            {
                return Environment.NewLine;                
            }

            return line;
        }
    }
}
