/*
 * Runs a console link check. The first positional argument is the start address, and two
 * command-line flags set subdomain and same-host crawling. Each link's status is printed as the
 * crawler processes it, followed by summary counts. The link map can then be exported to CSV, and
 * the process exit code reflects whether any errors occurred.
 */
namespace Cyotek.WebCopy.LinkChecker
{
  using System;
  using System.Linq;
  using Cyotek.CLI;
  using Cyotek.Net.Http;
  using Cyotek.Web.Crawler;
  using Cyotek.Web.Crawler.Ui;

  internal sealed class LinkCheckerProgram : ConsoleRunner
  {
    public LinkCheckerProgram(System.Collections.Generic.IEnumerable<string> arguments)
      : base(arguments)
    {
    }

    /// <summary>
    /// Selects the registry as the default settings store before the runner is built, then returns
    /// the runner's result as the process exit code.
    /// </summary>
    private static int Main(string[] args)
    {
      SettingsKey.DefaultSettings = new RegistrySettingsKey();

      AnalyticsReporter.TrackEntryAssembly();

      return new LinkCheckerProgram(args).Run();
    }

    protected override string GetHelpResourceName()
    {
      return StringTable.GetString(30187);
    }

    protected override int Main()
    {
      int result;
      Uri link;
      WebCopyCrawler crawler;

      // Only the first positional value is used. Without one, an error is printed and 2 is
      // returned before any crawl starts.
      if (this.CommandLine.Files.Count > 0)
      {
        link = UriHelpers.SafeCreateHttpUri(this.CommandLine.Files[0]);
      }
      else
      {
        this.WriteError(StringTable.GetString(30008));
        return 2;
      }

      crawler = new WebCopyCrawler(link)
      {
        IncludeSubdomains = this.CommandLine.IsFlagSet(StringTable.GetString(30039)),
        CrawlSameHostOnly = this.CommandLine.IsFlagSet(StringTable.GetString(30041))
      };

      // The handler is attached only while Analyze runs, so per-link output appears during the
      // crawl and the crawler keeps no reference to this runner afterwards.
      crawler.LinkProcessed += new EventHandler<LinkEventArgs>(crawler_LinkProcessed);

      crawler.Analyze();

      crawler.LinkProcessed -= new EventHandler<LinkEventArgs>(crawler_LinkProcessed);

      this.WriteLine();

      this.WriteLine(StringTable.GetString(29833));
      this.WriteLine(string.Format(StringTable.GetString(30079), crawler.TotalRequests.ToString()));
      this.WriteLine(string.Format(StringTable.GetString(29907), crawler.NotFoundCount.ToString()));
      this.WriteLine(string.Format(StringTable.GetString(30020), crawler.SuccessCount.ToString()));
      this.WriteLine(string.Format(StringTable.GetString(29846), crawler.ErrorCount.ToString()));
      this.WriteLine(string.Format(StringTable.GetString(29880), crawler.NonHttpLinkCount.ToString()));
      // These two counts split the link map by whether a link's skip reason is ExternalLink.
      this.WriteLine(string.Format(StringTable.GetString(29898), crawler.Settings.LinkMap.Count(l => l.SkipReason != SkipReason.ExternalLink).ToString()));
      this.WriteLine(string.Format(StringTable.GetString(29949), crawler.Settings.LinkMap.Count(l => l.SkipReason == SkipReason.ExternalLink).ToString()));

      if (this.CommandLine.HasValue(StringTable.GetString(29716)))
      {
        this.PerformAction(() =>
          {
            string path;

            path = this.GetFileName(this.CommandLine[StringTable.GetString(29716)]);

            new LinkMapExporter(crawler.Settings.LinkMap).ExportToCsv(path);

            return ActionResultInfo.Success;
          }, StringTable.GetString(29724));
      }

      // Any nonzero error count gives 1000 rather than the count itself; for example, 3 errors
      // still returns 1000.
      result = crawler.ErrorCount == 0 ? 0 : 1000;

      return result;
    }

    protected override void OnExit()
    {
      AnalyticsReporter.SaveSessionIfNeeded();

      base.OnExit();
    }

    private void crawler_LinkProcessed(object sender, LinkEventArgs e)
    {
      LinkInfo linkInfo;

      this.Write(e.Link.Uri.ToRawString() + StringTable.GetString(29781));

      linkInfo = e.Link;

      // A link is classified whenever it has a status or is internal. An external link with status
      // 0 only gets a warning. Example: 404 falls outside 100–399 and prints its description as an
      // error, while 301 prints success.
      if (linkInfo.HttpStatus != 0 || !linkInfo.IsExternal)
      {
        int status;

        status = (int)linkInfo.HttpStatus;

        if (!status.Between(100, 399))
        {
          this.WriteError(HttpClient.GetStatusDesription(linkInfo.HttpStatus));
        }
        else
        {
          this.WriteSuccess(StringTable.GetString(29767));
        }
      }
      else
      {
        this.WriteWarning(StringTable.GetString(29790));
      }
    }
  }
}
