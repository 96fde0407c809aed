/*
 * Holds the WebCopy command-line settings as properties. Each property carries a
 * CommandLineArgument attribute that gives its long name and, for some, a short name, a position
 * or a hint. The constructor only passes the tokenizer on to the base CommandLineOptions, and
 * nothing here reads or checks the values.
 */
using System;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.CommandLineInterface
{
  internal sealed class WebCopyCommandLineOptions : CommandLineOptions, ICommandLineOptions
  {
    /// <summary>
    /// Does no work of its own; anything done with the tokenizer happens in the base constructor.
    /// </summary>
    public WebCopyCommandLineOptions(CommandLineTokenizer tokenizer)
      : base(tokenizer)
    {
    }

    [CommandLineArgument(Name = "analyze")]
    public bool Analyze { get; set; }

    [CommandLineArgument(Name = "cookie-jar", ShortName = "c", Hint = CommandLineArgumentHint.RemainingValue)]
    public string CookieJarOutputFile { get; set; }

    [CommandLineArgument(Name = "cookie", ShortName = "b")]
    public string[] Cookies { get; set; }

    [CommandLineArgument(Name = "mode")]
    public CrawlMode CrawlMode { get; set; }

    /// <summary>
    /// This is nullable, unlike Analyze or Recursive, so it stays null unless something assigns it.
    /// A caller can then tell an option that was left out from one set to false. The same holds for
    /// the other bool? options.
    /// </summary>
    [CommandLineArgument(Name = "nomap")]
    public bool? DisableUriRemapping { get; set; }

    [CommandLineArgument(Name = "discard-session-cookies", ShortName = "j")]
    public bool? DiscardSessionCookies { get; set; }

    [CommandLineArgument(Name = "empty")]
    public bool? EmptyOutputFolder { get; set; }

    /// <summary>
    /// Has no name, only Index = 1, so it is identified by position rather than by a switch.
    /// </summary>
    [CommandLineArgument(Index = 1)]
    public string FileName { get; set; }

    [CommandLineArgument(Name = "header")]
    public string[] Headers { get; set; }

    [CommandLineArgument(Name = "input-file", ShortName = "i", Hint = CommandLineArgumentHint.RemainingValue)]
    public string InputFile { get; set; }

    /// <summary>
    /// Stays 0 if never assigned, because an int here has no separate unset state.
    /// </summary>
    [CommandLineArgument(Name = "max-redirect")]
    public int MaxRedirect { get; set; }

    [CommandLineArgument(Name = "no-directories", ShortName = "nd")]
    public bool NoDirectories { get; set; }

    [CommandLineArgument(Name = "output", ShortName = "o", Hint = CommandLineArgumentHint.RemainingValue)]
    public string OutputFileName { get; set; }

    [CommandLineArgument(Name = "proxy-password")]
    public string ProxyPassword { get; set; }

    [CommandLineArgument(Name = "proxy")]
    public string ProxyServer { get; set; }

    [CommandLineArgument(Name = "proxy-user")]
    public string ProxyUserName { get; set; }

    [CommandLineArgument(Name = "recursive")]
    public bool Recursive { get; set; }

    [CommandLineArgument(Name = "prehead")]
    public bool? UseHeaderChecking { get; set; }

    [CommandLineArgument(Name = "useragent")]
    public string UserAgent { get; set; }
    [CommandLineArgument(Name = "download")]
    public bool Download { get; set; }

    [CommandLineArgument(Name = "quiet")]
    public bool Quiet { get; set; }

    [CommandLineArgument(Name = "quit")]
    public bool Quit { get; set; }
  }
}
