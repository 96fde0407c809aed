/*
 * Runs the command-line tool: Main checks the parsed options, turns the target into an absolute
 * URI and chooses one of four paths. A remote target without recursion or an input list is
 * downloaded as one file, either raw or as XPath-selected text. A remote target with either option
 * is crawled into an output folder. A file target is loaded as a project and crawled. Single
 * downloads share an HttpClient whose Requesting handler adds the user's headers; the handler is
 * attached in CreateHttpClient and removed in DownloadSingleFile's finally block. Crawl progress
 * is written to the console through the crawler_* handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using Cyotek.CLI;
using Cyotek.Collections;
using Cyotek.Net.Http;
using Cyotek.WebCopy.Client;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Dom;
using Microsoft.Win32;
using HttpClient = Cyotek.Net.Http.HttpClient;

namespace Cyotek.WebCopy.CommandLineInterface
{
  /// <summary>
  /// Console runner whose Main returns an ExitCode value cast to int as the process exit code.
  /// </summary>
  internal class WebCopyCommandRunner : ConsoleRunner<WebCopyCommandLineOptions>
  {
    #region Constructors

    public WebCopyCommandRunner(IEnumerable<string> args)
      : base(args)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// True when recursion or an input file list is given. It sends a remote URI to the crawler
    /// instead of the single-file download.
    /// </summary>
    private bool NeedsWebCopyProjectItems
    {
      get { return this.Options.Recursive || !string.IsNullOrEmpty(this.Options.InputFile); }
    }

    #endregion

    #region Methods

    protected override string GetHelpResourceName()
    {
      return "Cyotek.WebCopy.CommandLineInterface.Resources.Help.txt";
    }

    protected override int Main()
    {
      ExitCode exitCode;
      WebCopyCommandLineOptions options;
      string fileName;
      Uri uri;

      options = this.Options;

      // Must run before FileName is read, because it may fill FileName from the input file list.
      this.ValidateOptions();

      exitCode = ExitCode.InvalidConfiguration;
      fileName = options.FileName;
      uri = null;

      if (string.IsNullOrEmpty(fileName))
      {
        this.WriteError(Resources.MSG_NO_TARGET_DOWNLOAD);
        exitCode = ExitCode.DownloadNotSpecified;
      }
      else if (!Uri.TryCreate(fileName, UriKind.Absolute, out uri))
      {
        // When the text isn't an absolute URI, it is passed through GetFileName and parsed again.
        // A value that then parses as a file URI reaches the project branches below.
        fileName = this.GetFileName(fileName);

        if (!Uri.TryCreate(fileName, UriKind.Absolute, out uri))
        {
          this.WriteError(Resources.MSG_TARGET_UNSUPPORTED_PROTOCOL);
          exitCode = ExitCode.UnsupportedProtocol;
        }
      }

      if (uri != null)
      {
        // Routing: remote and not recursive goes to a single download; remote and recursive goes
        // to CopyWebsite; a file URI must name an existing file that is a project.
        if (!uri.IsFile && !this.NeedsWebCopyProjectItems)
        {
          if (!UriHelpers.IsHttpOrHttps(uri))
          {
            this.WriteError(string.Format(Resources.MSG_TARGET_UNSUPPORTED_PROTOCOL_REMOTE, Uri.UriSchemeHttp, Uri.UriSchemeHttps));
            exitCode = ExitCode.UnsupportedProtocol;
          }
          else if (!string.IsNullOrEmpty(options.XPath))
          {
            exitCode = this.DownloadHtmlSelectedContent(uri, options);
          }
          else
          {
            exitCode = this.DownloadSingleFileOrWebsite(uri, options);
          }
        }
        else if (!uri.IsFile)
        {
          exitCode = this.CopyWebsite(options);
        }
        else if (!File.Exists(fileName))
        {
          this.WriteError(Resources.MSG_PROJECT_NOT_FOUND);
          exitCode = ExitCode.ProjectFileNotFound;
        }
        else if (!WebCopyProject.IsProject(fileName))
        {
          this.WriteError(Resources.MSG_TARGET_NOT_WEBCOPY_PROJECT);
          exitCode = ExitCode.InvalidProject;
        }
        else
        {
          WebCopyProject project;

          project = WebCopyProject.Read(fileName);
          // Command-line options are applied over the settings read from the project before the
          // crawl starts.
          CommandLineOptionsApplier.ApplyProjectOptions(project, options);

          exitCode = this.DownloadWebsite(project);
        }
      }

      return (int)exitCode;
    }

    /// <summary>
    /// The session is saved before the base class finishes its exit handling.
    /// </summary>
    protected override void OnExit()
    {
      EntryAssemblyConfigurator.SaveSessionIfNeeded();

      base.OnExit();
    }

    /// <summary>
    /// True when the folder can't be written according to its NTFS rules, or is exactly the Program
    /// Files folder, or Program Files (x86) on a 64-bit system. The comparisons are whole-string
    /// and case-insensitive, so a subfolder such as Program Files\App doesn't match.
    /// </summary>
    private static bool RequiresElevation(string path)
    {
      bool result;

      if (!CheckNtfsWritePermissions(path))
      {
        result = true;
      }
      else if (string.Equals(path, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringComparison.OrdinalIgnoreCase))
      {
        result = true;
      }
      else
      {
        result = Environment.Is64BitOperatingSystem && string.Equals(path, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringComparison.OrdinalIgnoreCase);
      }

      return result;
    }

    /// <summary>
    /// Reads both explicit and inherited rules, keyed by SID. The result is true only if at least
    /// one rule allows every bit of Write and no rule denies it. For example, one Allow Write rule
    /// plus one Deny Write rule gives false, and no Write rules at all also gives false. The folder
    /// must exist, which CopyWebsite checks first.
    /// </summary>
    private static bool CheckNtfsWritePermissions(string targetDirectory)
    {
      bool hasWritePermission = false;
      bool isDenied = false;
      DirectorySecurity directorySecurity = Directory.GetAccessControl(targetDirectory);

      if (directorySecurity != null)
      {
        AuthorizationRuleCollection accessRules;

        accessRules = directorySecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));

        if (accessRules != null)
        {
          // Go through the rules returned from the DirectorySecurity
          foreach (FileSystemAccessRule rule in accessRules)
          {
            // The masked comparison requires all Write bits, so a rule that grants only some of
            // them doesn't count.
            if (FileSystemRights.Write == (rule.FileSystemRights & FileSystemRights.Write))
            {
              if (rule.AccessControlType == AccessControlType.Allow)
              {
                hasWritePermission = true;
                if (hasWritePermission)
                {
                  continue;
                }
              }
              if (rule.AccessControlType == AccessControlType.Deny)
              {
                isDenied = true;
              }
            }
          }
        }
      }

      return hasWritePermission && !isDenied;
    }

    /// <summary>
    /// Global setup runs before the runner is built: settings go to the registry, and the plugin
    /// path is added before the assembly resolver is installed.
    /// </summary>
    private static int Main(string[] args)
    {
      SettingsKey.DefaultSettings = new RegistrySettingsKey();
      EntryAssemblyConfigurator.ConfigureForEntryAssembly();
      PluginManager.AddAssemblyPath("plugins");
      PluginManager.InitializeAssemblyResolver();

      return new WebCopyCommandRunner(args).Run();
    }

    /// <summary>
    /// Adds each --header entry to the outgoing request, splitting at the first colon and trimming
    /// both sides. For example, "X-Token: a:b" gives the key "X-Token" and the value "a:b". A line
    /// without a colon becomes a key with a null value.
    /// </summary>
    private void client_Requesting(object sender, HttpRequestEventArgs e)
    {
      string[] headers;

      headers = this.Options.Headers;

      if (headers != null)
      {
        for (int i = 0; i < headers.Length; i++)
        {
          string line;
          int index;
          string key;
          string value;

          line = headers[i];
          index = line.IndexOf(':');

          if (index != -1)
          {
            key = line.Substring(0, index).Trim();
            value = line.Substring(index + 1).Trim();
          }
          else
          {
            key = line;
            value = null;
          }

          e.Request.Headers.Add(key, value);
        }
      }
    }

    /// <summary>
    /// Ends the console line begun by crawler_Processing with the link's outcome, taken from the
    /// link map in this priority: exception, error text, skip reason (a warning), non-success HTTP
    /// status, then success.
    /// </summary>
    private void crawler_Processed(object sender, UriEventArgs e)
    {
      LinkInfo item;
      WebCrawler crawler;

      crawler = (WebCrawler)sender;
      item = crawler.Settings.LinkMap[e.Uri];

      if (item.Exception != null)
      {
        this.WriteError(item.Exception.GetBaseException().Message);
      }
      else if (!string.IsNullOrEmpty(item.ErrorText))
      {
        this.WriteError(item.ErrorText);
      }
      else if (item.SkipReason != SkipReason.None)
      {
        this.WriteWarning(item.SkipReason.GetEnumDescription());
      }
      else if (!HttpClient.IsSucessResponse(item.HttpStatus))
      {
        this.WriteError(HttpClient.GetStatusDesription(item.HttpStatus));
      }
      else
      {
        this.WriteSuccess(HttpClient.GetStatusDesription(item.HttpStatus));
      }
    }

    /// <summary>
    /// No newline is written here; crawler_Processed finishes the line.
    /// </summary>
    private void crawler_Processing(object sender, UriCancelEventArgs e)
    {
      this.Write(e.Uri.ToString());
      this.Write("... ");
    }

    private void crawler_Remapped(object sender, UriEventArgs e)
    {
      this.WriteSuccess("Done");
    }

    private void crawler_Remapping(object sender, UriCancelEventArgs e)
    {
      this.Write("Remapping ");
      this.Write(e.Uri.ToString());
      this.Write("File extension changed ");
    }

    /// <summary>
    /// Every URI exception is marked handled; nothing is written from this handler.
    /// </summary>
    private void crawler_UriException(object sender, UriExceptionEventArgs e)
    {
      e.ExceptionHandled = true;
    }

    /// <summary>
    /// Checks the project in order: a URI is present, it is HTTP or HTTPS, a save folder is set
    /// unless analysing, and no external login is used. Only then does it crawl, returning Canceled
    /// or Success.
    /// </summary>
    private ExitCode DownloadWebsite(WebCopyProject project)
    {
      ExitCode exitCode;
      bool analyze;
      Uri domain;

      analyze = this.Options.Analyze;

      if (string.IsNullOrEmpty(project.Uri))
      {
        this.WriteError(Resources.MSG_NO_TARGET_DOMAIN);
        exitCode = ExitCode.DownloadNotSpecified;
      }
      else if (!Uri.TryCreate(project.Uri, UriKind.Absolute, out domain) || !UriHelpers.IsHttpOrHttps(domain))
      {
        this.WriteError(string.Format(Resources.MSG_TARGET_DOMAIN_UNSUPPORTED_PROTOCOL, Uri.UriSchemeHttp, Uri.UriSchemeHttps));
        exitCode = ExitCode.UnsupportedProtocol;
      }
      else if (!analyze && string.IsNullOrEmpty(project.SaveFolder))
      {
        this.WriteError(Resources.MSG_NO_PROJECT);
        exitCode = ExitCode.InvalidOutput;
      }
      else if (project.UseExternalLogin)
      {
        this.WriteError(Resources.MSG_INVALID_LOGIN_OPTION);
        exitCode = ExitCode.InvalidConfiguration;
      }
      else
      {
        WebsiteCopier copier;

        // The project's own user agent is used; when none is set, one is built from the HttpClient
        // assembly.
        project.UseDefaultUserAgent = false;

        if(string.IsNullOrEmpty(project.UserAgent))
        {
          project.UserAgent = UserAgentBuilder.GetUserAgent(typeof (HttpClient).Assembly);
        }

        copier = new WebsiteCopier(project);

        // Handlers are attached for the run and detached in reverse order once Analyze or
        // CopyWebsite returns.
        using (CrawlerEventSubscriber subscriber = new CrawlerEventSubscriber(copier))
        {
          copier.Processing += this.crawler_Processing;
          copier.Processed += this.crawler_Processed;
          copier.UriException += this.crawler_UriException;
          copier.Remapping += this.crawler_Remapping;
          copier.Remapped += this.crawler_Remapped;

          if (analyze)
          {
            copier.Analyze();
          }
          else
          {
            copier.CopyWebsite();
          }

          copier.Remapped -= this.crawler_Remapped;
          copier.Remapping -= this.crawler_Remapping;
          copier.UriException -= this.crawler_UriException;
          copier.Processed -= this.crawler_Processed;
          copier.Processing -= this.crawler_Processing;
        }

        exitCode = copier.Canceled ? ExitCode.Canceled : ExitCode.Success;
      }

      return exitCode;
    }

    /// <summary>
    /// When no target was given but an input file was, the first URI parsed from that file becomes
    /// the target. An empty list leaves FileName empty, and Main then reports that nothing was
    /// specified.
    /// </summary>
    private void ValidateOptions()
    {
      WebCopyCommandLineOptions options;

      options = this.Options;

      if (string.IsNullOrEmpty(options.FileName) && !string.IsNullOrEmpty(options.InputFile))
      {
        UriListParser parser;

        parser = new UriListParser();
        parser.Parse(options.InputFile);

        if (parser.Items.Count > 0)
        {
          options.FileName = parser.Items[0].OriginalString;
        }
      }
    }

    #endregion

    /// <summary>
    /// Opens the output, builds and configures a client, then runs the given download action. A
    /// null output stream means GetOutputStream already failed, and no request is made. The cookie
    /// jar is written only after a successful action. A WebException is reported and mapped to
    /// ExitCode.WebException.
    /// </summary>
    private ExitCode DownloadSingleFile(Uri uri, WebCopyCommandLineOptions options, Action<HttpClient, Uri, WebCopyCommandLineOptions, Stream> action)
    {
      ExitCode exitCode;
      Stream outputStream;

      outputStream = this.GetOutputStream(uri, options);

      if (outputStream == null)
      {
        exitCode = ExitCode.InvalidConfiguration;
      }
      else
      {
        HttpClient client;

        client = this.CreateHttpClient();

        this.ConfigureHttpClient(uri, options, client);

        try
        {
          action(client, uri, options, outputStream);

          if (!string.IsNullOrEmpty(options.CookieJarOutputFile))
          {
            NetscapeCookieParser.Default.Write(client.CookieContainer, options.CookieJarOutputFile);
          }

          exitCode = ExitCode.Success;
        }
        catch (WebException e)
        {
          this.WriteError(e.GetBaseException().Message);
          exitCode = ExitCode.WebException;
        }
        finally
        {
          // The Requesting handler was attached in CreateHttpClient; it is removed, and the output
          // closed, here even when the download throws.
          client.Requesting -= this.client_Requesting;
          // The output is disposed here in both the file and the stdout case.
          outputStream.Dispose();
        }
      }

      return exitCode;
    }

    /// <summary>
    /// Copies the response body to the output unchanged.
    /// </summary>
    private ExitCode DownloadSingleFileOrWebsite(Uri uri, WebCopyCommandLineOptions options)
    {
      return this.DownloadSingleFile(uri, options, (c, u, o, s) => c.Download(u, s));
    }

    private Stream GetOutputStream(Uri uri, WebCopyCommandLineOptions options)
    {
      Stream result;

      if (!string.IsNullOrEmpty(options.OutputFileName))
      {
        string path;

        path = this.GetFileName(options.OutputFileName);

        if (Directory.Exists(path))
        {
          int index;

          index = uri.AbsolutePath.LastIndexOf('/');

          if (!uri.AbsolutePath.EndsWith('/') && index != -1 && uri.AbsolutePath.Length - index >= 1)
          {
            path = Path.Combine(path, uri.AbsolutePath.Substring(index + 1));
          }
          else
          {
            this.WriteError("Expected output file to be a file, instead received a path.");
            path = null;
          }
        }
        else
        {
          Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        result = string.IsNullOrEmpty(path) ? null : File.Create(path);
      }
      else
      {
        result = Console.OpenStandardOutput();
      }

      return result;
    }

    private void ConfigureHttpClient(Uri uri, WebCopyCommandLineOptions options, HttpClient client)
    {
      // Must run before the options are applied, because AssignCookies rewrites options.Cookies to
      // keep only name=value entries.
      this.AssignCookies(options, client);

      CommandLineOptionsApplier.ApplyHttpClientOptions(client, uri, options);
    }

    /// <summary>
    /// Downloads the page into memory and rewinds the buffer so the HTML parser reads it from the
    /// start. Each XPath match contributes its inner text, or the named attribute when XPathSelect
    /// is set, joined by the separator, which defaults to a newline. For example, matches "A" and
    /// "B" with separator "," write "A,B".
    /// </summary>
    private void ContentExtractor(HttpClient webClient, Uri uri, WebCopyCommandLineOptions options, Stream stream)
    {
      StringBuilder line;
      string delimiter;

      line = new StringBuilder();

      using (MemoryStream scratchStream = new MemoryStream())
      {
        webClient.Download(uri, scratchStream);
        scratchStream.Position = 0;

        delimiter = options.XPathSeparator;
        if (string.IsNullOrEmpty(delimiter))
        {
          delimiter = Environment.NewLine;
        }

        HtmlDocument document = new HtmlDocument();

        document.Load(scratchStream);

        foreach (HtmlNode node in document.SelectNodes(options.XPath))
        {
          // The separator goes between items only, so nothing is added before the first or after
          // the last.
          if (line.Length > 0)
          {
            line.Append(delimiter);
          }

          line.Append(string.IsNullOrEmpty(options.XPathSelect) ? node.InnerText : node.GetAttributeValue(options.XPathSelect));
        }
      }

      stream.Write(line.ToString());
    }

    private ExitCode DownloadHtmlSelectedContent(Uri uri, WebCopyCommandLineOptions options)
    {
      return this.DownloadSingleFile(uri, options, this.ContentExtractor);
    }

    private HttpClient CreateHttpClient()
    {
      HttpClient webClient;

      webClient = new HttpClient();
      // DownloadSingleFile removes this handler in its finally block.
      webClient.Requesting += this.client_Requesting;

      return webClient;
    }

    /// <summary>
    /// Each entry without '=' is treated as a cookie file path and loaded into the client's
    /// container; entries with '=' are kept. For example, ["jar.txt", "a=1"] loads jar.txt and
    /// leaves options.Cookies as ["a=1"].
    /// </summary>
    private void AssignCookies(WebCopyCommandLineOptions options, HttpClient webClient)
    {
      if (options.Cookies != null)
      {
        List<string> cookies;

        cookies = new List<string>();

        for (int i = 0; i < options.Cookies.Length; i++)
        {
          string cookie;

          cookie = options.Cookies[i];

          if (cookie.IndexOf('=') == -1)
          {
            WebCrawler.LoadCookies(webClient.CookieContainer, this.GetFileName(cookie), options.DiscardSessionCookies.GetValueOrDefault());
          }
          else
          {
            cookies.Add(cookie);
          }
        }

        options.Cookies = cookies.ToArray();
      }
    }

    /// <summary>
    /// The output must be an existing folder that passes the elevation check. A new project that
    /// doesn't create a per-domain subfolder is then filled from the options and crawled through
    /// DownloadWebsite.
    /// </summary>
    private ExitCode CopyWebsite(WebCopyCommandLineOptions options)
    {
      ExitCode exitCode;
      string folder;

      folder = this.GetPathName(options.OutputFileName);

      if (!Directory.Exists(folder))
      {
        this.WriteError(Resources.MSG_INVALID_OUTPUT_FOLDER);
        exitCode = ExitCode.InvalidOutput;
      }
      else
      {
        if (RequiresElevation(folder))
        {
          this.WriteError(Resources.MSG_ADMIN_RIGHTS);
          exitCode = ExitCode.InvalidOutput;
        }
        else
        {
          WebCopyProject project;

          project = new WebCopyProject { CreateFolderForDomain = false };

          CommandLineOptionsApplier.ApplyProjectOptions(project, options);

          exitCode = this.DownloadWebsite(project);
        }

      }

      return exitCode;
    }
  }
}
