/*
 * Exposes switch values through getters only: text and string arrays for cookies, headers, files,
 * proxy and user agent, a crawl mode, a redirect count, and flags. The flags typed bool? can also
 * be null, a third state besides on and off.
 */
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.CommandLineInterface
{
  /// <summary>The command line switches that are applied to an HTTP client or a project.</summary>
  internal interface ICommandLineOptions
  {
    string CookieJarOutputFile { get; }

    string[] Cookies { get; }

    CrawlMode CrawlMode { get; }

    bool? DisableUriRemapping { get; }

    bool? DiscardSessionCookies { get; }

    bool? EmptyOutputFolder { get; }

    string FileName { get; }

    string[] Headers { get; }

    string InputFile { get; }

    int MaxRedirect { get; }

    bool NoDirectories { get; }

    string OutputFileName { get; }

    string ProxyPassword { get; }

    string ProxyServer { get; }

    string ProxyUserName { get; }

    bool? UseHeaderChecking { get; }

    string UserAgent { get; }
  }
}
