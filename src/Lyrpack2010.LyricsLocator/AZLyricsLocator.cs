/*
 * Looks up song lyrics on the provider's website for a media item. FindLyrics builds a lowercase
 * page URL from the author and title, downloads the page, and cuts the lyrics out of the HTML. The
 * lyrics start at the bold, quoted title and end at the next double line break. Markup is then
 * removed and each line gets a capital first letter. Any exception inside FindLyrics's try block
 * is swallowed, so the caller gets an empty list, and saving is never supported.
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
  public class AZLyricsLocator : LyricsLocatorBase
  {
    private const string PROVIDER = "AZ Lyrics Universe";
    private const string PROVIDERURL = @"http://www.azlyrics.com";
    private const string LYRICS = "Lyrics";
    private const string HTML = "html";

    private const string BR = @"<br>";
    private const string B = @"<b>";
    private const string EB = @"</b>";
    private const string SBR = @"<br />";
    private const string I = @"<i>";
    private const string EI = @"</i>";

    private const string AuthorAndTitleRequiredMessage = "'MediaItem.Author' and 'MediaItem.Title' must not be null";

    public override bool CanSaveLyrics
    {
      get
      {
        return false;
      }
    }

    public override string Provider
    {
      get
      {
        return PROVIDER;
      }
    }

    public override string ProviderSource
    {
      get
      {
        return PROVIDERURL;
      }
    }

    public override IEnumerable<LyricsItem> FindLyrics(MediaItem media)
    {
      var results = new List<LyricsItem>();

      // Both fields are needed because each goes into the URL and the title is also used to locate
      // the lyrics in the page. If either is missing, an empty list is returned.
      if ((media != null) && (media.Title != null) && (media.Author != null))
      {
        try
        {
          var item = new LyricsItem(PROVIDER);

          var url = BuildUrlRequestString(media);
          var source = DownloadPossibleLyricsWebpageAsString(url);
          item.Lyrics = ParseLyricsFromHtml(media, source);

          // Only a non-empty parse adds the item. The flag is set on the same object after it is
          // added, so the listed item still carries it.
          if (!string.IsNullOrEmpty(item.Lyrics))
          {
            results.Add(item);
            item.HasValidLyrics = true;
          }
        }
        catch
        {
        }
      }

      return results;
    }

    public override bool SaveLyrics(MediaItem media, LyricsItem lyrics)
    {
      return false;
    }

    private static string DownloadPossibleLyricsWebpageAsString(string url)
    {
      var source = string.Empty;

      var webRequest = WebRequest.Create(url);
      webRequest.Timeout = RequestTimeout;
      var response = webRequest.GetResponse();
      using (var stream = response.GetResponseStream())
      {
        using (var reader = new StreamReader(stream))
        {
          source = reader.ReadToEnd();
        }
        response.Close();
      }
      return source;
    }

    private static string ParseLyricsFromHtml(MediaItem media, string html)
    {
      // The page is lowercased with the invariant culture so it matches the lowercased title
      // marker. As a result the lyrics stay lowercase apart from the capital letter each line
      // receives.
      var lyrics = html.ToLower(CultureInfo.InvariantCulture);

      // For example, the title "Yesterday" makes this search for <b>"yesterday"</b><br>.
      var lyricsTitle = @"<b>""" + media.Title.ToLower(CultureInfo.InvariantCulture) + @"""</b><br>";
      var titlePosIdx = lyrics.IndexOf(lyricsTitle, StringComparison.Ordinal);
      if (titlePosIdx >= 0)
      {
        lyrics = lyrics.Substring(titlePosIdx);
        // The first <br> after the marker is the one that closes it, so the text starts just past
        // it.
        var startPosIdx = lyrics.IndexOf(BR, StringComparison.Ordinal);
        lyrics = lyrics.Substring(startPosIdx + BR.Length);
        // If no double break follows, this is -1 and Substring throws, and FindLyrics catches the
        // exception.
        var endPosIdx = lyrics.IndexOf(@"<br><br>", StringComparison.Ordinal);
        lyrics = lyrics.Substring(0, endPosIdx);
        lyrics = lyrics.Replace(SBR, string.Empty);
        lyrics = lyrics.Replace(BR, string.Empty);
        lyrics = lyrics.Replace(I, string.Empty);
        lyrics = lyrics.Replace(EI, string.Empty);
        lyrics = lyrics.Trim();
        var lines = new List<string>(lyrics.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        lyrics = string.Empty;
        lines.ForEach(line => lyrics += CapitaliseLine(line));

        return lyrics;
      }

      return string.Empty;
    }

    private static string BuildUrlRequestString(MediaItem media)
    {
      var url = string.Format(
          CultureInfo.InvariantCulture,
          "{0}/{1}/{2}/{3}.{4}",
          PROVIDERURL,
          LYRICS,
          media.Author,
          media.Title,
          HTML);
      url = url.Replace(" ", string.Empty);
      url = url.Replace("'", string.Empty);
      url = url.Replace("(", string.Empty);
      url = url.Replace(")", string.Empty);
      url = url.Replace("?", string.Empty);
      url = url.ToLower(CultureInfo.InvariantCulture);

      return url;
    }

    /// <summary>
    /// Turns "hello" into "Hello" followed by Environment.NewLine. An empty line becomes just a
    /// newline, and null is returned unchanged.
    /// </summary>
    private static string CapitaliseLine(string line)
    {
      if (!string.IsNullOrEmpty(line) && (line.Length > 0))
      {
        string s = line[0].ToString().ToUpperInvariant();
        s = s.Insert(1, line.Substring(1) + Environment.NewLine);
        return s;
      }
      else if (line != null && line.Length == 0)
      {
        return Environment.NewLine;
      }

      return line;
    }
  }
}
