namespace Cyotek
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using Analytics.Client;
  internal static class AnalyticsReporter
  {
    public static void TrackEntryAssembly()
    {
      AnalyticsReporter.InitializeForAssembly(Assembly.GetEntryAssembly());
    }
    public static void InitializeWithOptions(bool isEnabled, string applicationId)
    {
      AnalyticsReporter.Initialize(Assembly.GetEntryAssembly(), isEnabled, applicationId);
    }
    public static void InitializeForAssembly(Assembly assembly)
    {
      AnalyticsReporter.Initialize(assembly, true, (string)null);
    }
    public static void SaveSessionIfNeeded()
    {
      // Nothing is saved without a current journal, an application id and some recorded data.
      Journal journal = Journal.Current;
      if (journal != null && !string.IsNullOrEmpty(journal.ApplicationId) && AnalyticsReporter.HasAnyContent(journal))
      {
        try
        {
          // Failures while saving are ignored so that analytics never stops the tool.
          journal.SaveSession(true, true, false);
        }
        catch
        {
        }
      }
    }
    public static void ConfigureJournal(bool isEnabled)
    {
      Journal byDefault = Journal.Current;
      bool flag = true;
      byDefault.ThrowExceptionIfTransportAgentNotFound = flag;
      byDefault.IsTransportDisabled = false;
      byDefault.IsEnabled = isEnabled;
    }
    /// <summary>
    /// Any gauge counts as content. Without counters there is none. If the named counter is absent,
    /// other counters are enough; if present, it must hold more than one item.
    /// </summary>
    private static bool HasAnyContent(IMetricsContext journal)
    {
      Counter counter;
      if (journal == null)
      {
        return false;
      }
      if (journal.Gauges.Any<Gauge>())
      {
        return true;
      }
      if (!journal.Counters.Any<Counter>())
      {
        return false;
      }
      if (!journal.TryGetCounter(StringTable.GetString(30151), out counter))
      {
        return true;
      }
      return ((MetricValueData<CounterValue>) counter).Value.Items.Length > 1;
    }
    private static void Initialize(Assembly assembly, bool isEnabled, string applicationId)
    {
      if (assembly == null)
      {
        throw new ArgumentNullException(StringTable.GetString(29770));
      }
      // An explicit id takes precedence over the product code read from the assembly.
      string productCode = applicationId;
      if (productCode == null)
      {
        productCode = AssemblyHelpers.GetProductCode(assembly);
      }
      string companyName = AssemblyHelpers.GetCompanyName(assembly);
      Version productVersion = AssemblyHelpers.GetProductVersion(assembly);
      // The file version is used when the assembly has no product version.
      if (productVersion == null)
      {
        productVersion = AssemblyHelpers.GetFileVersion(assembly);
      }
      ((Journal) new AnalyticsReporter.AssemblyDesktopJournal()).Initialize(companyName, productCode, productVersion.ToString());
      SettingsKey settingsKey = SettingsKey.DefaultSettings;
      // The stored setting can only switch tracking off when the caller enables it; it defaults to
      // on.
      if (settingsKey != null && isEnabled)
      {
        AnalyticsReporter.ConfigureJournal(settingsKey.GetBoolean(StringTable.GetString(29811), true));
      }
    }
    private sealed class AssemblyDesktopJournal : DesktopJournal
    {
      protected override IEnumerable<EnvironmentEntry> GetEnvironmentEntries()
      {
        List<EnvironmentEntry> entries;
        Assembly entryAssembly = Assembly.GetEntryAssembly();
        entries = new List<EnvironmentEntry>();
        entries.Add(new EnvironmentEntry(StringTable.GetString(30202), StringTable.GetString(29964)));
        if (entryAssembly != null)
        {
          entries.Add(new EnvironmentEntry(StringTable.GetString(30002), AssemblyHelpers.GetProductComponent(entryAssembly)));
        }
        // The custom entries come first, followed by the standard desktop entries.
        entries.AddRange(base.GetEnvironmentEntries());
        return entries;
      }
    }
  }
}
namespace Cyotek.WebCopy.LinkChecker
{
  using System;
  using Cyotek.Net.Http;
  using Cyotek.Web.Crawler;
  using Cyotek.Web.Crawler.DocumentCrawlers;
  using Cyotek.WebCopy.Client;
  internal sealed class LinkEventArgs : EventArgs
  {
    private LinkInfo _link;
    public LinkEventArgs(LinkInfo link)
    {
      this.Link = link;
    }
    public LinkInfo Link
    {
      get
      {
        return _link;
      }
      private set
      {
        _link = value;
      }
    }
  }
  internal sealed class WebCopyCrawler : WebCrawler
  {
    private static readonly object EventLinkProcessed = new object();
    private Uri _baseUri;
    private bool _crawlSameHostOnly;
    private bool _includeSubdomains;
    private int _errorCount;
    private int _externalLinkCount;
    private bool _crawlStylesheets;
    private bool _crawlImages;
    private bool _crawlFrames;
    private int _notFoundCount;
    private int _nonHttpLinkCount;
    private int _successCount;
    private CrawlerHost _host;

    public event EventHandler<LinkEventArgs> LinkProcessed
    {
      add
      {
        base.Events.AddHandler(WebCopyCrawler.EventLinkProcessed, value);
      }
      remove
      {
        base.Events.RemoveHandler(WebCopyCrawler.EventLinkProcessed, value);
      }
    }

    public bool CrawlSameHostOnly
    {
      get
      {
        return _crawlSameHostOnly;
      }
      set
      {
        _crawlSameHostOnly = value;
      }
    }

    public bool IncludeSubdomains
    {
      get
      {
        return _includeSubdomains;
      }
      set
      {
        _includeSubdomains = value;
      }
    }

    public int ErrorCount
    {
      get
      {
        return _errorCount;
      }
    }

    public int ExternalLinkCount
    {
      get
      {
        return _externalLinkCount;
      }
    }

    public bool CrawlStylesheets
    {
      get
      {
        return _crawlStylesheets;
      }
      set
      {
        _crawlStylesheets = value;
      }
    }

    public bool CrawlImages
    {
      get
      {
        return _crawlImages;
      }
      set
      {
        _crawlImages = value;
      }
    }

    public bool CrawlFrames
    {
      get
      {
        return _crawlFrames;
      }
      set
      {
        _crawlFrames = value;
      }
    }

    public int NotFoundCount
    {
      get
      {
        return _notFoundCount;
      }
    }

    public int NonHttpLinkCount
    {
      get
      {
        return _nonHttpLinkCount;
      }
    }

    public int SuccessCount
    {
      get
      {
        return _successCount;
      }
    }

    public WebCopyCrawler(Uri uri)
    {
      // Headers are saved so that each link entry can carry response details, and all redirects
      // are followed.
      base.Settings = new WebCrawlerProject
      {
        Uri = UriHelpers.ToRawString(uri),
        SaveHeaders = true,
        FollowRedirects = FollowModes.All,
        CrawlMode = CrawlMode.SiteOnly
      };
      base.DocumentCrawlers.Register(StringTable.GetString(30156), typeof (AdvancedHtmlLinkCrawler));
      base.DocumentCrawlers.Register(StringTable.GetString(29959), typeof (CssLinkCrawler));
      base.AcceptAllContentTypes = true;
      _crawlStylesheets = true;
      _crawlImages = true;
      _crawlFrames = true;
      _host = new CrawlerHost(this);
    }

    protected override void OnAnalyzed(EventArgs e)
    {
      base.OnAnalyzed(e);
      // The host is created once in the constructor and released here, so it serves a single
      // analysis run; afterwards the field is null.
      _host.Dispose();
      _host = null;
    }

    protected override void OnAnalyzing(EventArgs e)
    {
      // The base address is parsed from the settings when the run starts, so changes to the
      // settings made before that still take effect.
      _baseUri = UriHelpers.CreateUri(base.Settings.Uri);
      // Counters are cleared before the base handler runs, so every total covers only the current
      // run.
      _errorCount = 0;
      _successCount = 0;
      _notFoundCount = 0;
      _externalLinkCount = 0;
      _nonHttpLinkCount = 0;
      base.OnAnalyzing(e);
    }

    protected override void OnProcessed(UriEventArgs uriEventArgs)
    {
      // The link map already holds an entry for every processed address, and the status found
      // below is written back onto that entry.
      LinkInfo linkInfo = base.Settings.LinkMap[uriEventArgs.Uri];
      if (UriHelpers.IsHttpOrHttps(linkInfo.Uri))
      {
        linkInfo.HttpStatus = this.CheckStatus(uriEventArgs);
        // A status of 0, returned when a request throws, is neither a client nor a server error,
        // so it is not counted here.
        if (HttpClient.IsClientErrorResponse(linkInfo.HttpStatus) || HttpClient.IsServerErrorResponse(linkInfo.HttpStatus))
          ++_errorCount;
        if (linkInfo.HttpStatus == HttpStatusCode.NotFound)
          ++_notFoundCount;
        if (HttpClient.IsSucessResponse(linkInfo.HttpStatus))
          ++_successCount;
        if (linkInfo.IsExternal)
          ++_externalLinkCount;
      }
      else
      {
        // Links with any scheme other than http or https are never requested; they are only
        // counted.
        ++_nonHttpLinkCount;
      }
      // Listeners receive the link after its status and counters are updated, and before the base
      // handler runs.
      this.OnLinkProcessed(new LinkEventArgs(linkInfo));
      base.OnProcessed(uriEventArgs);
    }

    protected override void OnUriException(UriExceptionEventArgs uriExceptionEventArgs)
    {
      // Marking the exception as handled lets the crawl continue; the failed address counts as an
      // error.
      ++_errorCount;
      uriExceptionEventArgs.ExceptionHandled = true;
      base.OnUriException(uriExceptionEventArgs);
    }

    /// <summary>
    /// Issues one request with the named method and copies the response details onto the link's map
    /// entry. Only the two recognised method names are accepted; any other name throws inside the
    /// try and is caught, so the result is 0. Any failure in the request also gives 0 rather than
    /// an exception.
    /// </summary>
    private HttpStatusCode GetStatusCode(Uri uri, string method)
    {
      HttpStatusCode statusCode;
      LinkInfo linkInfo = base.Settings.LinkMap[uri];
      try
      {
        IHttpResponse httpResponse;
        if (method == StringTable.GetString(29720))
        {
          httpResponse = base.Client.Get(uri);
        }
        else if (method == StringTable.GetString(29744))
        {
          httpResponse = base.Client.Head(uri);
        }
        else
        {
          throw new ArgumentException(StringTable.GetString(29749), StringTable.GetString(29733));
        }
        // The response is closed before its details are copied, so only what the response keeps
        // after closing is available to the link entry.
        httpResponse.Close();
        linkInfo.CopyFrom(httpResponse);
        statusCode = httpResponse.StatusCode;
      }
      catch
      {
        statusCode = 0;
      }
      return statusCode;
    }

    /// <summary>
    /// Decides from the link's relationship to the base address whether to make a fresh request, or
    /// to reuse the status the crawler already recorded.
    /// </summary>
    private HttpStatusCode CheckStatus(UriEventArgs e)
    {
      HttpStatusCode httpStatusCode;
      bool flag;
      switch (UriHelpers.RelationshipTo(e.Uri, _baseUri))
      {
        case HostRelationship.UnrelatedSite:
          flag = !_crawlSameHostOnly;
          break;
        case HostRelationship.SameHost:
          flag = true;
          break;
        case HostRelationship.SubDomain:
          flag = _crawlStylesheets;
          break;
        case HostRelationship.ChildSite:
          flag = _crawlFrames;
          break;
        case HostRelationship.Other:
          flag = _crawlImages;
          break;
        default:
          flag = false;
          break;
      }
      // A refused method (405) triggers at most one retry with the second method; when subdomains
      // are included there is no retry and an error is counted, in addition to any counted for the
      // 405 status itself.
      if (flag)
      {
        httpStatusCode = this.GetStatusCode(e.Uri, StringTable.GetString(29744));
        if (httpStatusCode == HttpStatusCode.MethodNotAllowed)
        {
          if (!_includeSubdomains)
            httpStatusCode = this.GetStatusCode(e.Uri, StringTable.GetString(29720));
          else
            ++_errorCount;
        }
      }
      else
      {
        // Without a fresh request, the status recorded during the crawl is reported as is.
        httpStatusCode = e.StatusCode;
      }
      return httpStatusCode;
    }

    private void OnLinkProcessed(LinkEventArgs e)
    {
      // Handlers live in the shared event list under a static key, so the event adds no field per
      // instance.
      EventHandler<LinkEventArgs> eventHandler = (EventHandler<LinkEventArgs>) base.Events[WebCopyCrawler.EventLinkProcessed];
      if (eventHandler != null)
      {
        eventHandler(this, e);
      }
    }
  }
}
