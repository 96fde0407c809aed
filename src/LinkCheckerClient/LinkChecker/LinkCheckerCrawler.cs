/*
 * A crawler that checks links: as each URI is processed, it looks up the link's entry in the
 * project's link map, stores an HTTP status on it, adds to per-run tallies of broken, not-found,
 * redirect, external-broken and ignored links, and raises LinkProcessed. How the link's host
 * relates to the start URI, together with the Check* and SkipInternalLinks flags, decides whether
 * the status from the crawl is kept or replaced by a fresh HEAD request, with an optional GET
 * retry on 405. OnAnalyzing resets the tallies before each run, and OnAnalyzed disposes the event
 * subscriber created in the constructor.
 */
using System;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.DocumentCrawlers;
using Cyotek.WebCopy.Client;

namespace Cyotek.WebCopy.LinkChecker
{
  internal sealed class LinkCheckerCrawler : WebCrawler
  {
    #region Constants

    /// <summary>
    /// Key for the LinkProcessed handlers in the inherited Events list.
    /// </summary>
    private static readonly object EventLinkProcessed = new object();

    #endregion

    #region Instance fields

    private Uri _baseUri;
    private int _brokenLinkCount;
    private bool _checkParentHosts;
    private bool _checkRelatedHosts;
    private bool _checkSiblingHosts;
    private CrawlerEventSubscriber _eventSubscriber;
    private int _externalBrokenCount;
    private int _ignoredCount;
    private int _notFoundCount;
    private int _redirectCount;
    private bool _retryWithGet;
    private bool _skipInternalLinks;

    #endregion

    #region Constructors

    public LinkCheckerCrawler(Uri uri)
    {
      // Settings is replaced as a whole, and the start URI is kept as a raw string that
      // OnAnalyzing parses back into _baseUri.
      this.Settings = new WebCrawlerProject
      {
        Uri = UriHelpers.ToRawString(uri),
        SaveHeaders = true,
        FollowRedirects = FollowModes.PerHost,
        CrawlMode = CrawlMode.SiteWideSourceOnly
      };

      // register the crawlers we're using - HTML and CSS
      this.DocumentCrawlers.Register("text/html", typeof(AdvancedHtmlLinkCrawler));
      this.DocumentCrawlers.Register("text/css", typeof(CssLinkCrawler));
      // Content of any type is accepted, not only the two registered types.
      this.AcceptAllContentTypes = true;

      // By default, links on child, sibling and parent hosts get their own request in
      // GetHttpStatus instead of keeping the status from the crawl.
      _checkRelatedHosts = true;
      _checkSiblingHosts = true;
      _checkParentHosts = true;

      // The subscriber hooks this crawler's own Crawling and Crawled events and is disposed in
      // OnAnalyzed.
      _eventSubscriber = new CrawlerEventSubscriber(this);
    }

    #endregion

    #region Public Events

    public event EventHandler<LinkInfoEventArgs> LinkProcessed
    {
      add => base.Events.AddHandler(LinkCheckerCrawler.EventLinkProcessed, value);
      remove => base.Events.RemoveHandler(LinkCheckerCrawler.EventLinkProcessed, value);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// The counters below hold totals for the current run only, because OnAnalyzing sets them to
    /// zero.
    /// </summary>
    public int BrokenLinkCount => _brokenLinkCount;

    public bool CheckParentHosts
    {
      get => _checkParentHosts;
      set => _checkParentHosts = value;
    }

    public bool CheckRelatedHosts
    {
      get => _checkRelatedHosts;
      set => _checkRelatedHosts = value;
    }

    public bool CheckSiblingHosts
    {
      get => _checkSiblingHosts;
      set => _checkSiblingHosts = value;
    }

    public int ExternalBrokenCount => _externalBrokenCount;

    public int IgnoredCount => _ignoredCount;

    public int NotFoundCount => _notFoundCount;

    public int RedirectCount => _redirectCount;

    /// <summary>
    /// When a HEAD request returns 405, true sends a GET instead, and false counts the link as
    /// broken.
    /// </summary>
    public bool RetryWithGet
    {
      get => _retryWithGet;
      set => _retryWithGet = value;
    }

    /// <summary>
    /// When true, links on the start URI's own host keep the status from the crawl and get no extra
    /// request.
    /// </summary>
    public bool SkipInternalLinks
    {
      get => _skipInternalLinks;
      set => _skipInternalLinks = value;
    }

    #endregion

    #region Protected Members

    protected override void OnAnalyzed(EventArgs e)
    {
      base.OnAnalyzed(e);

      // A second run has no subscriber left to dispose.
      _eventSubscriber?.Dispose();
      _eventSubscriber = null;
    }

    protected override void OnAnalyzing(EventArgs e)
    {
      // _baseUri is set before the base call, so host relationships follow Settings.Uri as it is
      // at the start of each run.
      _baseUri = UriHelpers.CreateUri(this.Settings.Uri);
      _brokenLinkCount = 0;
      _redirectCount = 0;
      _notFoundCount = 0;
      _externalBrokenCount = 0;
      _ignoredCount = 0;
      base.OnAnalyzing(e);
    }

    protected override void OnProcessed(UriEventArgs e)
    {
      LinkInfo linkInfo;

      // Each tally below is checked on its own, so one link can count several times: an external
      // 404 adds to broken, not-found and external-broken.
      linkInfo = this.Settings.LinkMap[e.Uri];

      if(UriHelpers.IsHttpOrHttps(linkInfo.Uri))
      {
        linkInfo.HttpStatus = this.GetHttpStatus(e);

        if(HttpClient.IsClientErrorResponse(linkInfo.HttpStatus) || HttpClient.IsServerErrorResponse(linkInfo.HttpStatus))
        {
          _brokenLinkCount++;
        }

        if(linkInfo.HttpStatus == HttpStatusCode.NotFound)
        {
          _notFoundCount++;
        }

        if(HttpClient.IsRedirectResponse(linkInfo.HttpStatus))
        {
          _redirectCount++;
        }

        // External links also count as broken when a request threw, even when no error status was
        // recorded.
        if(linkInfo.IsExternal && (HttpClient.IsClientErrorResponse(linkInfo.HttpStatus) || HttpClient.IsServerErrorResponse(linkInfo.HttpStatus) || linkInfo.Exception != null))
        {
          _externalBrokenCount++;
        }
      }
      else
      {
        // Links that are not HTTP or HTTPS get no status and are only counted as ignored.
        _ignoredCount++;
      }

      // The event is raised before the base call, so handlers see the LinkInfo with its status
      // already updated.
      this.OnLinkProcessed(new LinkInfoEventArgs(linkInfo));

      base.OnProcessed(e);
    }

    protected override void OnUriException(UriExceptionEventArgs e)
    {
      _brokenLinkCount++;
      // The failure is counted and marked as handled before the base handler runs.
      e.ExceptionHandled = true;

      base.OnUriException(e);
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Sends a HEAD or GET request, closes the response, and copies it into the link's map entry.
    /// On any failure, the error is recorded on the link and the default HttpStatusCode value is
    /// returned.
    /// </summary>
    private HttpStatusCode DoRequest(Uri uri, string method)
    {
      HttpStatusCode result = default;
      LinkInfo linkInfo = this.Settings.LinkMap[uri];

      try
      {
        IHttpResponse response;

        // Any method other than GET or HEAD throws inside the try, so it is caught and recorded on
        // the link like a failed request.
        response = method == "GET" ? this.Client.Get(uri) : method == "HEAD" ? this.Client.Head(uri) : throw new ArgumentException("Method can only be GET and HEAD", nameof(method));

        // Only the status code and the data copied into LinkInfo are used, so the response is
        // closed before they are read.
        response.Close();

        result = response.StatusCode;
        linkInfo.CopyFrom(response);
      }
      catch(Exception ex)
      {
        // The failure is kept on the link and counted as broken, unless the crawler's own request
        // for the link already failed and was counted.
        if(linkInfo.Exception == null)
        {
          _brokenLinkCount++;
        }

        linkInfo.Exception = ex;
        linkInfo.ErrorText = ex.GetBaseException().Message;
        result = default;
      }

      return result;
    }

    /// <summary>
    /// Starts from the status the crawl reported and decides from the host relationship whether to
    /// keep it. Other hosts are always requested again. Child, parent and sibling hosts are
    /// requested again when their Check flag is true, the same host when SkipInternalLinks is
    /// false, and unknown relationships never.
    /// </summary>
    private HttpStatusCode GetHttpStatus(UriEventArgs e)
    {
      bool trustHeaderValue;
      HttpStatusCode result;
      HostRelationship relationship;

      result = e.StatusCode;
      relationship = UriHelpers.RelationshipTo(e.Uri, _baseUri);

      switch(relationship)
      {
        case HostRelationship.ChildHost:
          trustHeaderValue = !_checkRelatedHosts;
          break;

        case HostRelationship.Other:
          trustHeaderValue = false;
          break;

        case HostRelationship.ParentHost:
          trustHeaderValue = !_checkParentHosts;
          break;

        case HostRelationship.Self:
          trustHeaderValue = _skipInternalLinks;
          break;

        case HostRelationship.Sibling:
          trustHeaderValue = !_checkSiblingHosts;
          break;

        default:
          trustHeaderValue = true;
          break;
      }

      // For example, a sibling host with CheckSiblingHosts true gets a HEAD request, and if that
      // returns 405 it is either sent again as GET or counted as broken here.
      if(!trustHeaderValue)
      {
        result = this.DoRequest(e.Uri, "HEAD");

        if(result == HttpStatusCode.MethodNotAllowed)
        {
          if(_retryWithGet)
          {
            result = this.DoRequest(e.Uri, "GET");
          }
          else
          {
            _brokenLinkCount++;
          }
        }
      }

      return result;
    }

    #endregion

    #region Event Dispatchers

    private void OnLinkProcessed(LinkInfoEventArgs e)
    {
      EventHandler<LinkInfoEventArgs> handler;

      // The lookup gives null when no handler is attached, so the event is then skipped.
      handler = (EventHandler<LinkInfoEventArgs>)this.Events[LinkCheckerCrawler.EventLinkProcessed];

      if(handler != null)
      {
        handler(this, e);
      }
    }

    #endregion
  }
}
