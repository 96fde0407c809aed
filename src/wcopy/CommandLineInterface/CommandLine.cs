/*
 * Holds the web copy client's command line settings and copies them onto an HttpClient and a
 * WebCopyProject. Each option is bound to a switch name, short name or position through
 * CommandLineArgument attributes on WebCopyCommandLineOptions. CommandLineOptionsApplier reads the
 * options only through ICommandLineOptions and overwrites a target value only when the option was
 * given. A null nullable bool, an empty or whitespace string, a CrawlMode of 0 and a MaxRedirect
 * of 0 or less all leave the target's existing value alone. Cookie values are used in both
 * methods, but each method filters them differently.
 */
using System;
using Cyotek.CLI;
using Cyotek.Collections;
using Cyotek.IO;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;
using Cyotek.WebCopy;

namespace Cyotek.WebCopy.CommandLineInterface
{
  /// <summary>
  /// Provides command line arguments for the website copy console client
  /// </summary>
  internal sealed class WebCopyCommandLineOptions : ConsoleCommandLineOptions, ICommandLineOptions
  {
    #region Constructors

    /// <summary>
    /// The tokenizer is handed unchanged to the base class.
    /// </summary>
    public WebCopyCommandLineOptions(CommandLineTokenizer tokenizer)
      : base(tokenizer)
    {
    }

    #endregion

    #region Properties

    [CommandLineArgument(Name = "xpath")]
    public string XPath { get; set; }

    [CommandLineArgument(Name = "xpath-select")]
    public string XPathSelect { get; set; }

    [CommandLineArgument(Name = "xpath-separator")]
    public string XPathSeparator { get; set; }

    [CommandLineArgument(Name = "analyze")]
    public bool Analyze { get; set; }

    [CommandLineArgument(Name = "cookie-jar", ShortName = "c", Hint = CommandLineArgumentHint.Filename)]
    public string CookieJarOutputFile { get; set; }

    /// <summary>
    /// Each entry is used twice: all entries are passed to LoadCookies for the client, while only
    /// entries containing '=' that are not existing files are added to the project.
    /// </summary>
    [CommandLineArgument(Name = "cookie", ShortName = "b")]
    public string[] Cookies { get; set; }

    [CommandLineArgument(Name = "mode")]
    public CrawlMode CrawlMode { get; set; }

    /// <summary>
    /// Nullable so that a switch that was not given (null) can be told apart from an explicit
    /// false; only non-null values are copied to the project.
    /// </summary>
    [CommandLineArgument(Name = "nomap")]
    public bool? DisableUriRemapping { get; set; }

    [CommandLineArgument(Name = "discard-session-cookies", ShortName = "j")]
    public bool? DiscardSessionCookies { get; set; }

    [CommandLineArgument(Name = "empty")]
    public bool? EmptyOutputFolder { get; set; }

    /// <summary>
    /// Positional argument rather than a named switch; it becomes the project Uri only when it is
    /// an http or https address.
    /// </summary>
    [CommandLineArgument(Index = 1)]
    public string FileName { get; set; }

    [CommandLineArgument(Name = "header")]
    public string[] Headers { get; set; }

    /// <summary>
    /// Gets or sets the input file name.
    /// </summary>
    [CommandLineArgument(Name = "input-file", ShortName = "i", Hint = CommandLineArgumentHint.Filename)]
    public string InputFile { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of redirects to follow.
    /// </summary>
    [CommandLineArgument(Name = "max-redirect")]
    public int MaxRedirect { get; set; }

    /// <summary>
    /// Gets or sets whether website directories should be created.
    /// </summary>
    [CommandLineArgument(Name = "no-directories", ShortName = "nd")]
    public bool NoDirectories { get; set; }

    /// <summary>
    /// Gets or sets the output file name.
    /// </summary>
    [CommandLineArgument(Name = "output", ShortName = "o", Hint = CommandLineArgumentHint.Filename)]
    public string OutputFileName { get; set; }

    /// <summary>
    /// Gets or sets the  <strong>Password</strong> for the proxy server <see cref="IProxySettings.Address"/>.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    [CommandLineArgument(Name = "proxy-password")]
    public string ProxyPassword { get; set; }

    /// <summary>
    /// Gets or sets the server address and port number to use as a proxy server, formatted as <strong>address:port</strong>.
    /// </summary>
    /// <value>
    /// The address of the server.
    /// </value>
    [CommandLineArgument(Name = "proxy")]
    public string ProxyServer { get; set; }

    /// <summary>
    /// Gets or sets the  <strong>Username</strong> for the proxy server <see cref="IProxySettings.Address"/>.
    /// </summary>
    /// <value>
    /// The name of the user.
    /// </value>
    [CommandLineArgument(Name = "proxy-user")]
    public string ProxyUserName { get; set; }

    [CommandLineArgument(Name = "recursive")]
    public bool Recursive { get; set; }

    /// <summary>
    /// Gets or sets whether the HTTP Head method should be used to determine the mime-type and other details.
    /// </summary>
    [CommandLineArgument(Name = "prehead")]
    public bool? UseHeaderChecking { get; set; }

    [CommandLineArgument(Name = "useragent")]
    public string UserAgent { get; set; }

    #endregion
  }

  internal static class CommandLineOptionsApplier
  {
    #region Static Methods

    /// <summary>
    /// Sets the user agent, proxy and cookies on the client for the given uri; the uri is used only
    /// to scope the loaded cookies.
    /// </summary>
    public static void ApplyHttpClientOptions(HttpClient client, Uri uri, ICommandLineOptions options)
    {
      if (!string.IsNullOrWhiteSpace(options.UserAgent))
      {
        client.UserAgent = options.UserAgent;
      }

      // The proxy object is created if any of the three values is non-empty, but each field is set
      // only if it is not whitespace. A proxy user of "  " therefore still replaces the client
      // proxy with one whose fields are all unset.
      if (!string.IsNullOrEmpty(options.ProxyServer) || !string.IsNullOrEmpty(options.ProxyUserName) || !string.IsNullOrEmpty(options.ProxyPassword))
      {
        ProxySettings proxy = new ProxySettings();

        if (!string.IsNullOrWhiteSpace(options.ProxyServer))
        {
          proxy.Address = options.ProxyServer;
        }

        if (!string.IsNullOrWhiteSpace(options.ProxyUserName))
        {
          proxy.UserName = options.ProxyUserName;
        }

        if (!string.IsNullOrWhiteSpace(options.ProxyPassword))
        {
          proxy.Password = options.ProxyPassword;
        }

        client.Proxy = proxy;
      }

      if (options.Cookies != null)
      {
        // The whole cookie array is wrapped in a FilterCollection and loaded into the client's
        // container, without the '=' and file check used for the project.
        WebCrawler.LoadCookies(client.CookieContainer, uri, new FilterCollection(options.Cookies));
      }
    }

    /// <summary>
    /// Overrides project settings from the options, one independent check per setting, so the order
    /// of the steps does not change the result.
    /// </summary>
    public static void ApplyProjectOptions(WebCopyProject project, ICommandLineOptions options)
    {
      // A non-web FileName, such as a local path, leaves project.Uri unchanged.
      if (UriHelpers.IsHttpOrHttps(options.FileName))
      {
        project.Uri = options.FileName;
      }

      if (!string.IsNullOrEmpty(options.OutputFileName))
      {
        project.SaveFolder = GetOutputFolder(options.OutputFileName);
      }

      if (options.DisableUriRemapping != null)
      {
        project.DisableUriRemapping = options.DisableUriRemapping.Value;
      }

      if (options.EmptyOutputFolder != null)
      {
        project.EmptySaveFolderBeforeCrawl = options.EmptyOutputFolder.Value;
      }

      if (options.UseHeaderChecking != null)
      {
        project.UseHeaderChecking = options.UseHeaderChecking.Value;
      }

      if (!string.IsNullOrWhiteSpace(options.UserAgent))
      {
        project.UserAgent = options.UserAgent;
      }

      // 0 is the default enum value, so a mode that was not given keeps the project's mode.
      if (options.CrawlMode != 0)
      {
        project.CrawlMode = options.CrawlMode;
      }

      // For example, --max-redirect 5 sets the limit to 5, while 0 or -1 leaves the project limit
      // unchanged.
      if (options.MaxRedirect > 0)
      {
        project.MaximumRedirectChainLinks = options.MaxRedirect;
      }

      // The flag can only switch flattening on; leaving it out never switches it off.
      if (options.NoDirectories)
      {
        project.FlattenWebsiteDirectories = true;
      }

      if (options.Headers != null)
      {
        // Headers are appended to any the project already has; they do not replace them.
        project.CustomHeaders.AddRange(options.Headers);
      }

      // Unlike the client path, each proxy field on the project is overwritten on its own, keeping
      // the other fields.
      if (!string.IsNullOrWhiteSpace(options.ProxyServer))
      {
        project.Proxy.Address = options.ProxyServer;
      }

      if (!string.IsNullOrWhiteSpace(options.ProxyUserName))
      {
        project.Proxy.UserName = options.ProxyUserName;
      }

      if (!string.IsNullOrWhiteSpace(options.ProxyPassword))
      {
        project.Proxy.Password = options.ProxyPassword;
      }

      if (!string.IsNullOrWhiteSpace(options.InputFile))
      {
        // Switches the extra URI source to file mode; the file name is stored but not read here.
        project.AdditionalUriSource = UriListSource.File;
        project.AdditionalUriSourceFile = options.InputFile;
      }

      if (options.DiscardSessionCookies != null)
      {
        project.DiscardSessionCookies = options.DiscardSessionCookies.Value;
      }

      if (options.Cookies != null)
      {
        foreach (string cookie in options.Cookies)
        {
          // For example, "id=42" is added to the project, while "cookies.txt" is skipped because
          // it has no '='.
          if (cookie.Contains("="))
          {
            // An entry containing '=' that File.Exists reports as existing is treated as a file,
            // not a cookie, and is skipped.
            if (!File.Exists(cookie))
            {
              project.Cookies.Add(cookie);
            }
          }
        }
      }
      if (!string.IsNullOrEmpty(options.CookieJarOutputFile))
      {
        project.CookieJarOutputFileName = options.CookieJarOutputFile;
      }
    }

    /// <summary>
    /// Resolves a relative value against the current directory, so "out" run from C:\work gives
    /// C:\work\out. An empty value returns the current directory, although the only caller already
    /// excludes empty input.
    /// </summary>
    private static string GetOutputFolder(string value)
    {
      string result;

      if (!string.IsNullOrEmpty(value))
      {
        result = Path.GetAbsolutePath(Environment.CurrentDirectory, value);
      }
      else
      {
        result = Environment.CurrentDirectory;
      }

      return result;
    }

    #endregion
  }
}
