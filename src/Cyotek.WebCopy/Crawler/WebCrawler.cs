/*
 * Crawls a site from the project's start address, in first-in first-out queue order. Crawl resets
 * the per-run state, configures the client, posts forms and seeds the queue with the start address
 * and any address-list file. It then dequeues until the queue is empty or Cancel is called.
 * ProcessUri records each address in the project's link map and asks GetSkipReason whether to
 * fetch it. Download and Send then make the request, follow redirects and pass links found by the
 * document crawlers back to Enqueue, which drops duplicates by link-map key. Settings must be
 * assigned before Crawl, Analyze, CheckUri or TestRequest, because each reads it. Certificate
 * acceptance is process-wide, through a static callback and a static set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Cyotek.Collections;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler.DocumentCrawlers;
using HttpStatusCode = Cyotek.Net.Http.HttpStatusCode;

namespace Cyotek.Web.Crawler
{
  /// <summary>
  /// Crawls a site from its start address: each address found goes through <see cref="Processing"/>
  /// and <see cref="Processed"/>, a skipped one with its <see cref="SkipReason"/> and status 0.
  /// </summary>
  public class WebCrawler : Component
  {
    /// <summary>
    /// Holds the hashes of certificates that a CertificateError handler accepted. The set is
    /// static, so it is shared by every crawler and is never cleared.
    /// </summary>
    private static readonly HashSet<string> _acceptedCertificates = new HashSet<string>();

    /// <summary>
    /// Holds link-map keys that bypass the host and folder checks. It is filled from the
    /// address-list file and, under FollowModes.All, from redirect targets. Rules are still checked
    /// first, so a matching exclude rule blocks these keys.
    /// </summary>
    private readonly HashSet<string> _forced = new HashSet<string>();

    private readonly Queue<Uri> _queue = new Queue<Uri>();

    /// <summary>
    /// Holds every key queued in this crawl, so an address found many times is requested once.
    /// </summary>
    private readonly HashSet<string> _queued = new HashSet<string>();

    /// <summary>
    /// Maps a redirect target's key to its depth, which is the source's depth plus one. If A
    /// redirects to B and B to C, B has depth 1 and C depth 2.
    /// </summary>
    private readonly Dictionary<string, int> _redirectDepth = new Dictionary<string, int>();

    private Uri _baseUri;

    /// <summary>
    /// The start path up to and including its last '/'. For "/docs/index.html" it is "/docs/".
    /// SiteOnly mode uses it.
    /// </summary>
    private string _baseFolder;

    static WebCrawler()
    {
      // A static constructor runs once per process, so the callback is registered only once
      // however many crawlers are created.
      ServicePointManager.ServerCertificateValidationCallback += ValidateCertificate;
    }

    public WebCrawler()
    {
      this.Client = new HttpClient();
      this.Client.Requesting += this.Client_Requesting;
      this.DocumentCrawlers = new DocumentCrawlerCollection();
      this.DocumentCrawlers.Register("text/html", typeof(AdvancedHtmlLinkCrawler));
      // The registered content types also make up the Accept header in ConfigureClient.
      this.DocumentCrawlers.Register("application/xhtml+xml", typeof(AdvancedHtmlLinkCrawler));
      this.DocumentCrawlers.Register("text/css", typeof(CssLinkCrawler));
    }

    public static event EventHandler<CertificateErrorEventArgs> CertificateError;

    public event EventHandler Analyzed;

    public event EventHandler Analyzing;

    public event EventHandler<AuthenticationEventArgs> AuthorizationRequest;

    public event EventHandler Crawled;

    public event EventHandler<ExceptionEventArgs> CrawlException;

    public event EventHandler Crawling;

    public event EventHandler<UriEventArgs> Processed;

    public event EventHandler<UriCancelEventArgs> Processing;

    public event EventHandler TotalRequestsChanged;

    public event EventHandler<UriExceptionEventArgs> UriException;

    public event EventHandler<UriSkippedEventArgs> UriSkipped;

    /// <summary>Sends "Accept: */*" rather than the registered content types first.</summary>
    public bool AcceptAllContentTypes { get; set; }

    public string AcceptLanguage { get; set; }

    public bool Canceled { get; private set; }

    public HttpClient Client { get; }

    /// <summary>True when the last crawl stopped on an error.</summary>
    public bool CrawlFailed { get; private set; }

    public int CurrentRequest { get; private set; }

    public DocumentCrawlerCollection DocumentCrawlers { get; }

    /// <summary>When the last crawl ended (UTC).</summary>
    public DateTime Ended { get; private set; }

    public int HttpBufferSize { get; set; } = 65536;

    public bool IsAnalyzing { get; private set; }

    public bool IsCrawling { get; private set; }

    public int MemoryBufferSize { get; set; } = 65536;

    /// <summary>
    /// For example, with 40 addresses enqueued and 15 dequeued, 25 are pending.
    /// </summary>
    public int PendingRequests => this.TotalRequests - this.CurrentRequest;

    public WebCrawlerProject Settings { get; set; }

    /// <summary>Requests the site's pages only, not the images, scripts and stylesheets they use.</summary>
    public bool SkipResources { get; set; }

    /// <summary>When the last crawl started (UTC); <see cref="DateTime.MinValue"/> before the first.</summary>
    public DateTime Started { get; private set; }

    public long TotalDownloadedBytes { get; private set; }

    public int TotalRequests { get; private set; }

    /// <summary>Adds "name=value" cookies (several may be joined by ';') for the address; an entry without '=' names a cookie file.</summary>
    public static void LoadCookies(CookieContainer container, Uri uri, FilterCollection cookies, bool discardSessionCookies = false)
    {
      // An entry without '=' is treated as a file name and is loaded only if the file exists. An
      // entry with '=' is split on ';', and pieces whose '=' is missing or first are dropped. Each
      // value splits at its first '=', so "t=x=y" gives the name t and the value "x=y". These
      // cookies have the path "/" and are added for the given address.
      foreach (string value in cookies)
      {
        if (value.IndexOf('=') == -1)
        {
          if (Cyotek.IO.File.Exists(value))
          {
            LoadCookies(container, value, discardSessionCookies);
          }
        }
        else
        {
          foreach (string pair in value.Split(';').Where(p => p.IndexOf('=') > 0))
          {
            int index = pair.IndexOf('=');

            container.Add(uri, new Cookie(pair.Substring(0, index).Trim(), pair.Substring(index + 1).Trim(), "/"));
          }
        }
      }
    }

    /// <summary>Adds the cookies of a Netscape cookies.txt file.</summary>
    public static void LoadCookies(CookieContainer container, string fileName, bool discardSessionCookies)
    {
      foreach (Cookie cookie in NetscapeCookieParser.Default.Read(fileName, discardSessionCookies))
      {
        container.Add(cookie);
      }
    }

    /// <summary>Crawls the site without saving it.</summary>
    public void Analyze()
    {
      // Analyzed is raised from finally, so it fires even when Crawl throws.
      this.IsAnalyzing = true;

      try
      {
        this.OnAnalyzing(EventArgs.Empty);
        this.Crawl();
      }
      finally
      {
        this.IsAnalyzing = false;
        this.OnAnalyzed(EventArgs.Empty);
      }
    }

    /// <summary>Stops the crawl after the current request.</summary>
    public void Cancel()
    {
      // The flag is checked only between requests. Crawl resets it at the start, so calling Cancel
      // before Crawl has no effect.
      this.Canceled = true;
    }

    /// <summary>Returns why the project's crawl would skip the address, or <see cref="SkipReason.None"/>.</summary>
    public SkipReason CheckUri(Uri uri)
    {
      // SetBaseUri throws InvalidOperationException if the project has no http or https address.
      // The result also depends on the forced and redirect state of the latest crawl.
      this.SetBaseUri();

      return this.GetSkipReason(uri);
    }

    /// <summary>Requests the address as the project's crawl would.</summary>
    public IHttpResponse TestRequest(Uri uri)
    {
      // a project without an address still tests: its cookies are then set for the tested address
      _baseUri = UriHelpers.IsHttpOrHttps(this.Settings.Uri) ? UriHelpers.CreateUri(this.Settings.Uri) : uri;
      // Cookies from the project are added to the client's container against _baseUri, which is
      // why it is assigned first.
      this.ConfigureClient(this.Settings);

      return this.Client.Get(uri);
    }

    /// <summary>Resolves a link found in a document against the document's address; <c>null</c> for a fragment, script or data link.</summary>
    public static Uri ResolveLink(Uri baseUri, string value)
    {
      value = value?.Trim();

      // Relative values resolve against the document's address: base "/a/b.html" with "c.png"
      // gives "/a/c.png" on the same host. Null, blank and unparseable values give null.
      return string.IsNullOrEmpty(value) || value[0] == '#' || value.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || value.StartsWith("data:", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(baseUri, value, out Uri result) ? null : result;
    }

    protected void Crawl()
    {
      WebCrawlerProject settings = this.Settings;

      // All per-run state is reset here, so one instance can crawl again.
      _queue.Clear();
      _queued.Clear();
      _forced.Clear();
      _redirectDepth.Clear();
      this.Canceled = false;
      this.CrawlFailed = false;
      this.TotalRequests = 0;
      this.CurrentRequest = 0;
      this.TotalDownloadedBytes = 0;
      this.Started = DateTime.UtcNow;
      this.IsCrawling = true;
      this.OnCrawling(EventArgs.Empty);

      try
      {
        this.SetBaseUri();
        // ScanIndex is raised before any request, so everything this run touches is stamped with
        // the new number. The first crawl stamps 1.
        settings.ScanIndex++;
        this.ConfigureClient(settings);
        // Forms go out before the start address is queued, so any cookies their responses set are
        // already in the container when crawling begins.
        this.PostForms(settings);
        // The start address goes in first, so it is requested first. Queue order then gives
        // breadth-first crawling.
        this.Enqueue(_baseUri);

        if (settings.AdditionalUriSource != UriListSource.None && !string.IsNullOrEmpty(settings.AdditionalUriSourceFile))
        {
          UriListParser parser = new UriListParser();

          parser.Parse(settings.AdditionalUriSourceFile);

          foreach (Uri uri in parser.Items)
          {
            // Each listed address is marked forced before it is enqueued, so it passes the host
            // checks. A duplicate of an address already queued is still forced but not queued
            // again.
            _forced.Add(LinkMap.GetKey(uri));
            this.Enqueue(uri);
          }
        }

        // After Cancel the remaining entries are left unprocessed, so PendingRequests stays above
        // zero.
        while (!this.Canceled && _queue.Count != 0)
        {
          this.CurrentRequest++;
          this.ProcessUri(_queue.Dequeue());
        }

        if (!string.IsNullOrEmpty(settings.CookieJarOutputFileName))
        {
          // The cookie file is written only when the loop ends without an exception, including
          // after a cancel.
          NetscapeCookieParser.Default.Write(this.Client.CookieContainer, settings.CookieJarOutputFileName);
        }
      }
      catch (Exception ex)
      {
        ExceptionEventArgs args = new ExceptionEventArgs(ex);

        // Unhandled address exceptions from ProcessUri also arrive here and end the crawl. The
        // exception is rethrown unless a CrawlException handler sets ExceptionHandled.
        this.CrawlFailed = true;
        this.OnCrawlException(args);

        if (!args.ExceptionHandled)
        {
          throw;
        }
      }
      finally
      {
        this.Ended = DateTime.UtcNow;
        this.IsCrawling = false;
        // Crawled fires whether the crawl finished, was canceled or failed.
        this.OnCrawled(EventArgs.Empty);
      }
    }

    /// <summary>Called with the body of each address downloaded in full.</summary>
    protected virtual void OnContentDownloaded(LinkInfo info, byte[] content)
    {
    }

    /// <summary>True when the body of a successful response is needed although no document crawler reads it.</summary>
    protected virtual bool NeedsContent(LinkInfo info) => false;

    protected virtual void OnAnalyzed(EventArgs e) => this.Analyzed?.Invoke(this, e);

    protected virtual void OnAnalyzing(EventArgs e) => this.Analyzing?.Invoke(this, e);

    protected virtual void OnAuthorizationRequest(AuthenticationEventArgs e) => this.AuthorizationRequest?.Invoke(this, e);

    protected virtual void OnCrawled(EventArgs e) => this.Crawled?.Invoke(this, e);

    protected virtual void OnCrawlException(ExceptionEventArgs e) => this.CrawlException?.Invoke(this, e);

    protected virtual void OnCrawling(EventArgs e) => this.Crawling?.Invoke(this, e);

    protected virtual void OnProcessed(UriEventArgs e) => this.Processed?.Invoke(this, e);

    protected virtual void OnProcessing(UriCancelEventArgs e) => this.Processing?.Invoke(this, e);

    protected virtual void OnTotalRequestsChanged(EventArgs e) => this.TotalRequestsChanged?.Invoke(this, e);

    protected virtual void OnUriException(UriExceptionEventArgs e) => this.UriException?.Invoke(this, e);

    protected virtual void OnUriSkipped(UriSkippedEventArgs e) => this.UriSkipped?.Invoke(this, e);

    private void SetBaseUri()
    {
      _baseUri = UriHelpers.CreateUri(this.Settings.Uri);

      if (!UriHelpers.IsHttpOrHttps(_baseUri))
      {
        throw new InvalidOperationException("The project has no http or https address to start from.");
      }

      // Substring keeps the trailing '/': for "/" the result is "/", and for "/a/b/c.html" it is
      // "/a/b/".
      _baseFolder = _baseUri.AbsolutePath.Substring(0, _baseUri.AbsolutePath.LastIndexOf('/') + 1);
    }

    private static bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
      // A certificate passes when there are no policy errors or its hash was accepted before.
      // Otherwise the static CertificateError event is raised with a null sender. A handler that
      // sets Handled accepts the certificate, and its hash is remembered for later connections.
      // The address in the event is null when the sender is not a WebRequest.
      bool result = errors == SslPolicyErrors.None || _acceptedCertificates.Contains(certificate.GetCertHashString());

      if (!result)
      {
        CertificateErrorEventArgs args = new CertificateErrorEventArgs((sender as WebRequest)?.RequestUri, certificate, errors);

        CertificateError?.Invoke(null, args);

        if (args.Handled)
        {
          _acceptedCertificates.Add(certificate.GetCertHashString());
          result = true;
        }
      }

      return result;
    }

    private void Client_Requesting(object sender, HttpRequestEventArgs e)
    {
      // The project's headers are read on every request, so edits take effect mid-crawl. A null
      // Settings sends none.
      foreach (string header in this.Settings?.CustomHeaders ?? new FilterCollection())
      {
        int index = header.IndexOf(':');

        // The split is at the first ':', so "X-Time: 10:30" keeps "10:30" as the value. Entries
        // with no name before ':' are skipped.
        if (index > 0)
        {
          e.Request.Headers.Add(header.Substring(0, index).Trim(), header.Substring(index + 1).Trim());
        }
      }
    }

    private void ConfigureClient(WebCrawlerProject settings)
    {
      // The assembly-based user agent is used when the default is chosen or the custom value is
      // blank.
      this.Client.UserAgent = settings.UseDefaultUserAgent || string.IsNullOrEmpty(settings.UserAgent) ? UserAgentBuilder.GetUserAgent(typeof(WebCrawler).Assembly) : settings.UserAgent;
      this.Client.Proxy = settings.Proxy;
      this.Client.AcceptLanguage = this.AcceptLanguage;
      // The registered types are sent at full quality and anything else at quality 0.8.
      this.Client.Accept = this.AcceptAllContentTypes ? "*/*" : string.Join(", ", this.DocumentCrawlers.ContentTypes) + ", */*;q=0.8";
      // The cookies are tied to _baseUri, so SetBaseUri, or the assignment in TestRequest, must
      // run before this.
      LoadCookies(this.Client.CookieContainer, _baseUri, settings.Cookies, settings.DiscardSessionCookies);
    }

    private void Download(Uri uri, LinkInfo info)
    {
      bool get = true;

      if (this.Settings.UseHeaderChecking)
      {
        this.Send(uri, "HEAD", info);
        // A GET follows a HEAD only when the server refuses HEAD with 405, or when HEAD succeeded
        // and the type has a document crawler or NeedsContent asks for the body. After a redirect
        // or a failed status the HEAD result stands, and any redirect was already followed inside
        // Send.
        get = info.HttpStatus == HttpStatusCode.MethodNotAllowed || (HttpClient.IsSucessResponse(info.HttpStatus) && (this.DocumentCrawlers.Create(info.ContentType) != null || this.NeedsContent(info)));
      }

      if (get)
      {
        this.Send(uri, "GET", info);
      }
    }

    private void Enqueue(Uri uri)
    {
      string key = LinkMap.GetKey(uri);

      if (_queued.Add(key))
      {
        // The queued address is rebuilt from the key, so the normalized form is the one requested.
        _queue.Enqueue(new Uri(key));
        // TotalRequests counts distinct enqueued addresses, including ones later skipped.
        this.TotalRequests++;
        this.OnTotalRequestsChanged(EventArgs.Empty);
      }
    }

    private void FollowRedirect(Uri uri, LinkInfo info, string location)
    {
      // The Location value resolves against the redirecting address. A missing or unusable value
      // gives null, and nothing is followed.
      Uri target = ResolveLink(uri, location);

      if (target != null && this.Settings.FollowRedirects != FollowModes.None)
      {
        string key = LinkMap.GetKey(target);

        // The target is recorded as a link of the redirecting address. Under PerHost it is queued
        // but still faces the host checks; under All it is forced.
        info.Links.Add(key);
        // For example, if A has no entry, its target gets depth 1. GetSkipReason uses this depth
        // to stop long chains.
        _redirectDepth[key] = (_redirectDepth.TryGetValue(LinkMap.GetKey(uri), out int depth) ? depth : 0) + 1;

        if (this.Settings.FollowRedirects == FollowModes.All)
        {
          _forced.Add(key);
        }

        this.Enqueue(target);
      }
    }

    private SkipReason GetSkipReason(Uri uri)
    {
      string key = LinkMap.GetKey(uri);
      // The first enabled matching rule wins, so the order of Rules matters.
      Rule rule = UriHelpers.IsHttpOrHttps(uri) ? this.Settings.Rules.FirstOrDefault(r => r.Enabled && r.IsMatch(uri)) : null;
      SkipReason result;

      // The checks run in a fixed order: scheme, redirect depth, rules, forced, host, folder.
      // Because rules come before forced, an exclude rule blocks a forced address, and an include
      // rule admits an external one.
      if (!UriHelpers.IsHttpOrHttps(uri))
      {
        result = SkipReason.UnsupportedScheme;
      }
      else if (_redirectDepth.TryGetValue(key, out int depth) && depth > this.Settings.MaximumRedirectChainLinks)
      {
        result = SkipReason.TooManyRedirects;
      }
      else if (rule != null)
      {
        result = rule.Options.HasFlag(RuleOptions.Include) ? SkipReason.None : SkipReason.Excluded;
      }
      else if (_forced.Contains(key))
      {
        result = SkipReason.None;
      }
      else if (!this.IsSiteHost(uri))
      {
        result = SkipReason.ExternalLink;
      }
      else if (this.Settings.CrawlMode == CrawlMode.SiteOnly && uri.Host == _baseUri.Host && !uri.AbsolutePath.StartsWith(_baseFolder, StringComparison.OrdinalIgnoreCase))
      {
        result = SkipReason.TargetParentExcluded;
      }
      else
      {
        result = SkipReason.None;
      }

      return result;
    }

    private bool IsSiteHost(Uri uri)
    {
      HostRelationship relationship = UriHelpers.RelationshipTo(uri, _baseUri);

      // A host counts as part of the site if it matches the start host, if the mode is Everything,
      // if it is a child host under SubDomains, or if it is listed in AdditionalHosts. Listed
      // hosts are trimmed and compared exactly, ignoring case.
      return relationship == HostRelationship.Self || this.Settings.CrawlMode == CrawlMode.Everything || (this.Settings.CrawlMode == CrawlMode.SubDomains && relationship == HostRelationship.ChildHost) || this.Settings.AdditionalHosts.Any(host => string.Equals(host.Trim(), uri.Host, StringComparison.OrdinalIgnoreCase));
    }

    private void PostForms(WebCrawlerProject settings)
    {
      foreach (FormInfo form in settings.Forms.Where(f => f.Enabled && UriHelpers.IsHttpOrHttps(f.Uri)))
      {
        // Each parameter splits at its first '='. A parameter without one gets an empty value.
        // Names and values are percent-escaped: "user=a b" becomes "user=a%20b".
        string body = string.Join("&", form.Parameters.Select(p => p.Split(new[] { '=' }, 2)).Select(p => Uri.EscapeDataString(p[0]) + "=" + Uri.EscapeDataString(p.Length > 1 ? p[1] : string.Empty)));
        bool isGet = string.Equals(form.Method, "GET", StringComparison.OrdinalIgnoreCase);
        // For GET the body becomes the query string, joined with '&' when the address already has
        // a '?'.
        Uri uri = new Uri(isGet ? form.Uri + (form.Uri.Contains("?") ? "&" : "?") + body : form.Uri);

        // The response is closed at once and its body is never read.
        this.Client.Send(uri, isGet ? "GET" : "POST", isGet ? null : Encoding.UTF8.GetBytes(body), "application/x-www-form-urlencoded").Close();
      }
    }

    private void ProcessUri(Uri uri)
    {
      UriCancelEventArgs args = new UriCancelEventArgs(uri);
      LinkInfo info = this.Settings.LinkMap.Add(uri);
      int scanIndex = this.Settings.ScanIndex;
      SkipReason reason;

      if (info.FirstScanIndex == 0)
      {
        // FirstScanIndex keeps the number of the first crawl that reached this address. Every
        // other field below is reset, so results from an earlier crawl are overwritten.
        info.FirstScanIndex = scanIndex;
      }

      info.ScanIndex = scanIndex;
      info.HttpStatus = 0;
      info.Exception = null;
      info.ErrorText = null;
      info.Links.Clear();
      // IsExternal is set before the skip check, so skipped addresses carry it too.
      info.IsExternal = !UriHelpers.IsHttpOrHttps(uri) || !this.IsSiteHost(uri);

      this.OnProcessing(args);

      // A Processing handler that sets Cancel skips the address, which is recorded as
      // SkipReason.Canceled.
      reason = args.Cancel ? SkipReason.Canceled : this.GetSkipReason(uri);
      info.SkipReason = reason;

      if (reason != SkipReason.None)
      {
        this.OnUriSkipped(new UriSkippedEventArgs(uri, reason));
      }
      else
      {
        try
        {
          this.Download(uri, info);
        }
        catch (Exception ex)
        {
          UriExceptionEventArgs exceptionArgs = new UriExceptionEventArgs(uri, ex);

          info.Exception = ex;
          // The message of the innermost exception is stored. If a handler sets ExceptionHandled
          // the crawl goes on; otherwise the exception ends it.
          info.ErrorText = ex.GetBaseException().Message;
          this.OnUriException(exceptionArgs);

          if (!exceptionArgs.ExceptionHandled)
          {
            throw;
          }
        }
      }

      // Processed fires for every dequeued address. The status is 0 when the address was skipped
      // or failed before any response.
      this.OnProcessed(new UriEventArgs(uri, info.HttpStatus));
    }

    private void Send(Uri uri, string method, LinkInfo info)
    {
      IHttpResponse response = this.Client.Send(uri, method, null, null);

      // There is one retry with credentials taken from the handler. They stay on the client for
      // all later requests, and a second 401 is not asked about again.
      if (response.StatusCode == HttpStatusCode.Unauthorized && !this.Settings.DoNotAskForPasswords && this.AuthorizationRequest != null)
      {
        AuthenticationEventArgs args = new AuthenticationEventArgs(uri);

        this.OnAuthorizationRequest(args);

        if (!args.Cancel)
        {
          response.Close();
          this.Client.Credentials = new NetworkCredential(args.UserName, args.Password);
          response = this.Client.Send(uri, method, null, null);
        }
      }

      try
      {
        info.HttpStatus = response.StatusCode;
        info.CopyFrom(response);

        if (!this.Settings.SaveHeaders)
        {
          // Headers are copied from the response and then dropped unless SaveHeaders is set.
          info.Headers = null;
        }

        if (HttpClient.IsRedirectResponse(info.HttpStatus))
        {
          // A redirect, whether from HEAD or GET, queues the target and does not read the body.
          this.FollowRedirect(uri, info, response.Headers?["Location"]);
        }
        else if (method == "GET" && HttpClient.IsSucessResponse(info.HttpStatus))
        {
          // The crawler may be null for an unregistered type. The body is still downloaded,
          // counted and passed to OnContentDownloaded.
          DocumentCrawler crawler = this.DocumentCrawlers.Create(info.ContentType);
          byte[] content;

          using (Stream stream = response.GetResponseStream())
          using (MemoryStream buffer = new MemoryStream(Math.Max(this.MemoryBufferSize, 1024)))
          {
            // Both buffer sizes are floored at 1024, so a size of 0 becomes 1024.
            stream.CopyTo(buffer, Math.Max(this.HttpBufferSize, 1024));
            content = buffer.ToArray();
          }

          info.ContentLength = content.Length;
          this.TotalDownloadedBytes += content.Length;

          if (crawler != null)
          {
            // The body is decoded with the encoding that DocumentCrawlerCollection.GetEncoding
            // derives from the content type.
            foreach (LinkSpan span in crawler.GetLinks(DocumentCrawlerCollection.GetEncoding(info.ContentType).GetString(content)))
            {
              Uri target = ResolveLink(uri, span.Value);

              if (target != null)
              {
                // Every resolved link is recorded once by key, even if SkipResources keeps it out
                // of the queue.
                if (!info.Links.Contains(LinkMap.GetKey(target)))
                {
                  info.Links.Add(LinkMap.GetKey(target));
                }

                if (!span.IsResource || !this.SkipResources)
                {
                  this.Enqueue(target);
                }
              }
            }

            info.Title = crawler.Title;
          }

          this.OnContentDownloaded(info, content);
        }
      }
      finally
      {
        // The response is closed even if link extraction or OnContentDownloaded throws.
        response.Close();
      }
    }
  }
}
