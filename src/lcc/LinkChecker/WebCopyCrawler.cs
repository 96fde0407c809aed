/*
 * Runs a link-checking crawl from one start address, giving per-link HTTP statuses and running
 * totals of errors, not-found, successful, external and non-HTTP links. The constructor sets up
 * crawl settings and document crawlers. OnAnalyzing resets the totals before each run. OnProcessed
 * checks each crawled link, updates the totals and raises LinkProcessed. Its status comes from
 * CheckStatus, which either reuses the status the crawl already recorded or requests the link
 * again through GetStatusCode.
 */
namespace Cyotek.WebCopy.LinkChecker
{
  using System;
  using Cyotek.Net.Http;
  using Cyotek.Web.Crawler;
  using Cyotek.Web.Crawler.DocumentCrawlers;
  using Cyotek.WebCopy.Client;
  internal sealed class WebCopyCrawler : WebCrawler
  {
    /// <summary>
    /// Key object under which LinkProcessed handlers are stored in the base class's Events list, so
    /// the event needs no delegate field of its own.
    /// </summary>
    private static readonly object EventLinkProcessed = new object();
    /// <summary>
    /// Parsed from the settings address at the start of each analysis and used by CheckStatus to
    /// classify each link's host relationship.
    /// </summary>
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
      // The crawl starts at the given address, saves headers, follows all redirects and stays
      // within the site.
      base.Settings = new WebCrawlerProject
      {
        Uri = UriHelpers.ToRawString(uri),
        SaveHeaders = true,
        FollowRedirects = FollowModes.All,
        CrawlMode = CrawlMode.SiteOnly
      };
      // Registers the two document crawlers under keys taken from the string table, so HTML and
      // CSS documents are parsed for further links.
      base.DocumentCrawlers.Register(StringTable.GetString(30156), typeof (AdvancedHtmlLinkCrawler));
      base.DocumentCrawlers.Register(StringTable.GetString(29959), typeof (CssLinkCrawler));
      base.AcceptAllContentTypes = true;
      // Stylesheet, image and frame crawling all start enabled. Callers can turn them off through
      // the properties.
      _crawlStylesheets = true;
      _crawlImages = true;
      _crawlFrames = true;
      _host = new CrawlerHost(this);
    }

    protected override void OnAnalyzed(EventArgs e)
    {
      base.OnAnalyzed(e);
      // The host is disposed and cleared once analysis finishes.
      _host.Dispose();
      _host = null;
    }

    protected override void OnAnalyzing(EventArgs e)
    {
      // The base URI and every counter are reset before the base handler runs, so totals cover
      // only the current run.
      _baseUri = UriHelpers.CreateUri(base.Settings.Uri);
      _errorCount = 0;
      _successCount = 0;
      _notFoundCount = 0;
      _externalLinkCount = 0;
      _nonHttpLinkCount = 0;
      base.OnAnalyzing(e);
    }

    protected override void OnProcessed(UriEventArgs uriEventArgs)
    {
      // The processed URI is expected to already have an entry in the link map. This entry is
      // updated in place.
      LinkInfo linkInfo = base.Settings.LinkMap[uriEventArgs.Uri];
      if (UriHelpers.IsHttpOrHttps(linkInfo.Uri))
      {
        linkInfo.HttpStatus = this.CheckStatus(uriEventArgs);
        // The counters overlap rather than partition links: for example, an external link
        // returning 404 adds one to the error, not-found and external counts.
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
        // Links that are not HTTP or HTTPS are never requested and only raise this count.
        ++_nonHttpLinkCount;
      }
      // Subscribers see the updated LinkInfo before the base class handles the processed event.
      this.OnLinkProcessed(new LinkEventArgs(linkInfo));
      base.OnProcessed(uriEventArgs);
    }

    protected override void OnUriException(UriExceptionEventArgs uriExceptionEventArgs)
    {
      ++_errorCount;
      // Each URI exception counts as one error and is marked handled before the base handler runs.
      uriExceptionEventArgs.ExceptionHandled = true;
      base.OnUriException(uriExceptionEventArgs);
    }

    /// <summary>
    /// Sends the request chosen by the method string and copies the response details into the
    /// link's map entry. Any exception, including the ArgumentException for an unrecognised method
    /// thrown inside the try block, makes the result 0.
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
        // The response is closed before its details are copied. Only the status and data that
        // CopyFrom takes are kept.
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

    private HttpStatusCode CheckStatus(UriEventArgs e)
    {
      HttpStatusCode httpStatusCode;
      bool makeRequest;
      // The link's relationship to the base URI, together with the crawl flags, decides whether a
      // new request is sent. Unlisted relationships send none.
      switch (UriHelpers.RelationshipTo(e.Uri, _baseUri))
      {
        case HostRelationship.UnrelatedSite:
          makeRequest = !_crawlSameHostOnly;
          break;
        case HostRelationship.SameHost:
          makeRequest = true;
          break;
        case HostRelationship.SubDomain:
          makeRequest = _crawlStylesheets;
          break;
        case HostRelationship.ChildSite:
          makeRequest = _crawlFrames;
          break;
        case HostRelationship.Other:
          makeRequest = _crawlImages;
          break;
        default:
          makeRequest = false;
          break;
      }
      if (makeRequest)
      {
        // The first request uses the method selected by the string table entry that GetStatusCode
        // maps to Head. A 405 MethodNotAllowed reply then triggers the branch below.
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
        // When no request is sent, the status the crawl already recorded for this URI is used
        // unchanged.
        httpStatusCode = e.StatusCode;
      }
      return httpStatusCode;
    }

    private void OnLinkProcessed(LinkEventArgs e)
    {
      // The delegate is read from the base Events list. It is null when no handler is attached, so
      // the event is raised only when at least one handler exists.
      EventHandler<LinkEventArgs> eventHandler = (EventHandler<LinkEventArgs>) base.Events[WebCopyCrawler.EventLinkProcessed];
      if (eventHandler != null)
      {
        eventHandler(this, e);
      }
    }
  }
}
