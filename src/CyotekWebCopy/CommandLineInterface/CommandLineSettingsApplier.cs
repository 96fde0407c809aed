/*
 * Copies command-line options onto an HttpClient or a WebCopyProject, and each option is guarded
 * so that only values actually supplied override what is already there. The user agent, proxy and
 * cookie options are applied in both methods, so both targets see them. Cookie entries may be
 * files or inline name=value pairs. The client method passes all of them to WebCrawler.LoadCookies
 * through a FilterCollection, while the project method stores only the inline pairs.
 */
using System;
using Cyotek.Collections;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.CommandLineInterface
{
  internal static class CommandLineSettingsApplier
  {
    #region Methods

    public static void ApplyHttpClientOptions(HttpClient client, Uri uri, ICommandLineOptions options)
    {
      if (!String.IsNullOrWhiteSpace(options.UserAgent))
      {
        client.UserAgent = options.UserAgent;
      }

      // A proxy is built when any of the three values is non-empty, but each field is copied only
      // if it is not whitespace. For example, a server of "  " with no credentials still replaces
      // client.Proxy with a default ProxySettings.
      if (!(String.IsNullOrEmpty(options.ProxyServer) && String.IsNullOrEmpty(options.ProxyUserName) && String.IsNullOrEmpty(options.ProxyPassword)))
      {
        ProxySettings proxy;

        proxy = new ProxySettings();

        if (!String.IsNullOrWhiteSpace(options.ProxyServer))
        {
          proxy.Address = options.ProxyServer;
        }

        if (!String.IsNullOrWhiteSpace(options.ProxyUserName))
        {
          proxy.UserName = options.ProxyUserName;
        }

        if (!String.IsNullOrWhiteSpace(options.ProxyPassword))
        {
          proxy.Password = options.ProxyPassword;
        }

        client.Proxy = proxy;
      }

      if (options.Cookies != null)
      {
        WebCrawler.LoadCookies(client.CookieContainer, uri, new FilterCollection(options.Cookies));
      }
    }

    public static void ApplyProjectOptions(WebCopyProject project, ICommandLineOptions options)
    {
      // FileName becomes the start URI only when it is an http or https address; any other value
      // leaves project.Uri as it is.
      if (UriHelpers.IsHttpOrHttps(options.FileName))
      {
        project.Uri = options.FileName;
      }

      if (!String.IsNullOrEmpty(options.OutputFileName))
      {
        // A relative output path is resolved against the current working directory.
        project.SaveFolder = GetFullPath(options.OutputFileName);
      }

      if (options.DisableUriRemapping.HasValue)
      {
        project.DisableUriRemapping = options.DisableUriRemapping.Value;
      }

      if (options.EmptyOutputFolder.HasValue)
      {
        project.EmptySaveFolderBeforeCrawl = options.EmptyOutputFolder.Value;
      }

      if (options.UseHeaderChecking.HasValue)
      {
        project.UseHeaderChecking = options.UseHeaderChecking.Value;
      }

      if (!String.IsNullOrWhiteSpace(options.UserAgent))
      {
        project.UserAgent = options.UserAgent;
      }

      // The enum's default value counts as not supplied, so the command line cannot set the
      // project to that mode.
      if (options.CrawlMode != default(CrawlMode))
      {
        project.CrawlMode = options.CrawlMode;
      }

      // Zero or a negative count leaves the project's redirect limit unchanged.
      if (options.MaxRedirect > 0)
      {
        project.MaximumRedirectChainLinks = options.MaxRedirect;
      }

      // This can only switch flattening on; when the option is absent, a project that already
      // flattens keeps doing so.
      if (options.NoDirectories)
      {
        project.FlattenWebsiteDirectories = true;
      }

      if (options.Headers != null)
      {
        // Headers are appended, so any headers the project already has are kept.
        project.CustomHeaders.AddRange(options.Headers);
      }

      // The project's existing proxy object is updated field by field, and fields the user did not
      // supply keep their current values.
      if (!String.IsNullOrWhiteSpace(options.ProxyServer))
      {
        project.Proxy.Address = options.ProxyServer;
      }

      if (!String.IsNullOrWhiteSpace(options.ProxyUserName))
      {
        project.Proxy.UserName = options.ProxyUserName;
      }

      if (!String.IsNullOrWhiteSpace(options.ProxyPassword))
      {
        project.Proxy.Password = options.ProxyPassword;
      }

      if (!String.IsNullOrWhiteSpace(options.InputFile))
      {
        project.AdditionalUriSource = UriListSource.UriList;
        project.AdditionalUriSourceFile = options.InputFile;
      }

      if (options.DiscardSessionCookies.HasValue)
      {
        project.DiscardSessionCookies = options.DiscardSessionCookies.Value;
      }

      if (options.Cookies != null)
      {
        String[] cookies;

        cookies = options.Cookies;

        for (int i = 0; i < cookies.Length; i++)
        {
          String value;

          value = cookies[i];

          // An entry is treated as an inline cookie only if it contains '=' and no file exists at
          // that path. For example, "id=5" is added, while "cookies.txt" is skipped here.
          if (value.IndexOf('=') != -1 && !Cyotek.IO.File.Exists(value))
          {
            project.Cookies.Add(value);
          }
        }
      }

      if (!String.IsNullOrEmpty(options.CookieJarOutputFile))
      {
        project.CookieJarOutputFileName = options.CookieJarOutputFile;
      }
    }

    /// <summary>
    /// An empty path yields the current directory itself; any other path is made absolute relative
    /// to it.
    /// </summary>
    private static String GetFullPath(String path)
    {
      if (!String.IsNullOrEmpty(path))
      {
        return Cyotek.IO.Path.GetAbsolutePath(Environment.CurrentDirectory, path);
      }

      return Environment.CurrentDirectory;
    }

    #endregion
  }
}
