/*
 * Checks the copier's behaviour end to end: how command-line switches reach a project, cookie and
 * project file round trips, link extraction from HTML, local file naming, and how a crawl treats
 * header checks, redirects, rules and forms. The crawl tests run a `WebsiteCopier` against a
 * `TestServer`, then check both the server's recorded requests and the entries that `Analyze` left
 * in `project.LinkMap`. Tests that need files write to `Path.GetTempFileName` and delete the file
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.DocumentCrawlers;
using Cyotek.WebCopy.CommandLineInterface;
using Xunit;

namespace Cyotek.Tests
{
  /// <summary>The rules that the copier's jobs rest on.</summary>
  public class CrawlerRulesTests
  {
    [Fact]
    public void SwitchesAreBoundAndAppliedToTheProject()
    {
      WebCopyCommandLineOptions options = new WebCopyCommandLineOptions(new CommandLineTokenizer(new[] { "http://127.0.0.1/a/", "--mode", "everything", "--max-redirect=3", "-nd", "--nomap", "--header", "X: 1", "--header", "Y: 2", "-b", "k=v", "--prehead" }));
      // The project starts with `EmptySaveFolderBeforeCrawl` set and no switch for it is given, so
      // the asserts below show that an unset option leaves the project's value alone.
      WebCopyProject project = new WebCopyProject { EmptySaveFolderBeforeCrawl = true };

      CommandLineOptionsApplier.ApplyProjectOptions(project, options);

      Assert.Equal("http://127.0.0.1/a/", project.Uri);
      Assert.Equal(CrawlMode.Everything, project.CrawlMode);
      Assert.Equal(3, project.MaximumRedirectChainLinks);
      Assert.True(project.FlattenWebsiteDirectories && project.DisableUriRemapping && project.UseHeaderChecking);
      Assert.True(project.EmptySaveFolderBeforeCrawl);
      Assert.Null(options.EmptyOutputFolder);
      Assert.Equal(new[] { "X: 1", "Y: 2" }, project.CustomHeaders);
      Assert.Equal(new[] { "k=v" }, project.Cookies);
    }

    [Fact]
    public void CookieFileRoundTripKeepsOrDiscardsSessionCookies()
    {
      // The file holds one cookie with no `Expires`, which makes it a session cookie, and one that
      // expires in a day.
      string fileName = Path.GetTempFileName();
      CookieContainer container = new CookieContainer();
      CookieContainer kept = new CookieContainer();
      CookieContainer discarded = new CookieContainer();
      Uri uri = new Uri("http://127.0.0.1/");

      container.Add(new Cookie("session", "1", "/", "127.0.0.1"));
      container.Add(new Cookie("lasting", "2", "/", "127.0.0.1") { Expires = DateTime.Now.AddDays(1), HttpOnly = true });
      NetscapeCookieParser.Default.Write(container, fileName);
      WebCrawler.LoadCookies(kept, fileName, false);
      WebCrawler.LoadCookies(discarded, fileName, true);

      // The container's order is not relied on, so the names are sorted before joining; with
      // `false` as the last argument both cookies are loaded, and the `HttpOnly` flag also
      // survives the file.
      Assert.Equal("lasting=2; session=1", string.Join("; ", kept.GetCookies(uri).Cast<Cookie>().Select(c => c.ToString()).OrderBy(c => c)));
      Assert.True(kept.GetCookies(uri)["lasting"].HttpOnly);
      Assert.Equal("lasting=2", discarded.GetCookieHeader(uri));
      File.Delete(fileName);
    }

    [Fact]
    public void ACrawlSendsTheProjectsCookieFileWithoutItsSessionCookiesWhenAsked()
    {
      string fileName = Path.GetTempFileName();

      // These are Netscape cookie lines: domain, subdomain flag, path, secure flag, expiry, name
      // and value. An expiry of 0 marks `session` as a session cookie; `lasting` has a nonzero
      // expiry.
      File.WriteAllText(fileName, "127.0.0.1\tFALSE\t/\tFALSE\t0\tsession\t1\n127.0.0.1\tFALSE\t/\tFALSE\t4000000000\tlasting\t2\n");

      foreach ((bool discard, string expected) in new[] { (false, "session=1; lasting=2"), (true, "lasting=2") })
      {
        using (TestServer server = new TestServer())
        {
          // No pages are set on the server, so `Single` holds as long as the crawl makes exactly
          // one request, and that request carries the cookies loaded from the file.
          new WebsiteCopier(new WebCopyProject { Uri = server.BaseUri.ToString(), Cookies = { fileName }, DiscardSessionCookies = discard }).Analyze();

          Assert.Equal(expected, server.Requests.Single().Headers["Cookie"]);
        }
      }

      File.Delete(fileName);
    }

    [Fact]
    public void HtmlLinksAreFoundWithTheirPlaceAndKind()
    {
      // The title holds spaces and an entity, one URL sits in a `<style>` block, one in an inline
      // style, and the last anchor has an empty href that yields no link.
      const string html = "<html><head><title> A &amp; B </title><style>p { background: url(bg.png) }</style></head><body><a href=\"p.html?a=1&amp;b=2\">x</a><img src='i.png'><div style=\"background:url('d.png')\"></div><a href=\"\">e</a></body></html>";
      AdvancedHtmlLinkCrawler crawler = new AdvancedHtmlLinkCrawler();
      IList<LinkSpan> links = crawler.GetLinks(html);

      Assert.Equal("A & B", crawler.Title);
      // Links come back in document order, so `bg.png` from the head comes first. Entities are
      // decoded, which turns `&amp;` into `&`.
      Assert.Equal(new[] { "bg.png", "p.html?a=1&b=2", "i.png", "d.png" }, links.Select(l => l.Value));
      Assert.Equal(new[] { true, false, true, true }, links.Select(l => l.IsResource));
      // Start and Length point at the raw text, where the href still reads `p.html?a=1&amp;b=2`.
      // For that reason only the part before `?` is looked for in the span.
      Assert.All(links, l => Assert.Contains(l.Value.Split('?')[0], html.Substring(l.Start, l.Length)));
    }

    [Fact]
    public void LocalFileNamesFollowTheAddressAndContentType()
    {
      WebCopyProject project = new WebCopyProject { Uri = "http://127.0.0.1/", SaveFolder = "/save" };
      WebsiteCopier copier = new WebsiteCopier(project);
      List<Uri> remapped = new List<Uri>();

      // Records each address that raises `Remapping`, and cancels the remap for `/keep`, which
      // then keeps its bare name.
      copier.Remapping += (sender, e) =>
      {
        remapped.Add(e.Uri);
        e.Cancel = e.Uri.AbsolutePath == "/keep";
      };

      // A directory address is given `index.html`. It raises no `Remapping` event, because
      // `/docs/` is missing from the list checked below.
      Assert.Equal(Path.Combine("/save", "127.0.0.1", "docs", "index.html"), copier.GetLocalFileName(Link("http://127.0.0.1/docs/", "text/html")));
      // The `charset` parameter does not stop the content type from counting as HTML, so the
      // extensionless `/about` is given `.html`.
      Assert.Equal(Path.Combine("/save", "127.0.0.1", "about.html"), copier.GetLocalFileName(Link("http://127.0.0.1/about", "text/html; charset=utf-8")));
      Assert.Equal(Path.Combine("/save", "127.0.0.1", "keep"), copier.GetLocalFileName(Link("http://127.0.0.1/keep", "text/html")));
      // The percent-escaped `%20` is decoded to a space, and the host name chooses the folder.
      Assert.Equal(Path.Combine("/save", "localhost", "a b.png"), copier.GetLocalFileName(Link("http://localhost/a%20b.png", "image/png")));
      // A query string is turned into eight hex digits added to the name, and `.html` is appended
      // after `.php`.
      Assert.Matches(@"page-[0-9a-f]{8}\.php\.html$", copier.GetLocalFileName(Link("http://127.0.0.1/page.php?id=1", "text/html")));
      Assert.Equal(new[] { "/about", "/keep", "/page.php" }, remapped.Select(u => u.AbsolutePath));

      // The project is changed after the copier was built, and the next names follow it. So the
      // copier reads the setting when it names each file.
      project.FlattenWebsiteDirectories = true;
      Assert.Equal(Path.Combine("/save", "127.0.0.1", "site.css"), copier.GetLocalFileName(Link("http://127.0.0.1/css/site.css", "text/css")));
      // Flattening puts both files in one folder. The second `site.css` clashes with the name
      // given above and becomes `site-1.css`.
      Assert.Equal(Path.Combine("/save", "127.0.0.1", "site-1.css"), copier.GetLocalFileName(Link("http://127.0.0.1/old/site.css", "text/css")));
    }

    [Fact]
    public void ProjectFileRoundTripKeepsSettingsAndLinkMap()
    {
      string fileName = Path.GetTempFileName();
      WebCopyProject project = new WebCopyProject { Uri = "http://127.0.0.1/", SaveFolder = "/save", CrawlMode = CrawlMode.SubDomains, UseHeaderChecking = true };
      WebCopyProject read;

      project.Rules.Add(new Rule { Expression = "x", Options = RuleOptions.Include, Enabled = false });
      project.Forms.Add(new FormInfo { Uri = "http://127.0.0.1/login", Parameters = { "user=me" } });
      project.CustomHeaders.Add("X: 1");
      project.Proxy.Address = "127.0.0.1:3128";
      // `Add` returns the new entry, so its status can be set in place and is then written with
      // the project.
      project.LinkMap.Add(new Uri("http://127.0.0.1/a")).HttpStatus = Net.Http.HttpStatusCode.NotFound;
      project.Write(fileName);
      read = WebCopyProject.Read(fileName);

      Assert.True(WebCopyProject.IsProject(fileName));
      Assert.False(read.IsDirty);
      Assert.Equal(WebCopyProject.CurrentVersion, read.Version);
      Assert.Equal(CrawlMode.SubDomains, read.CrawlMode);
      Assert.True(read.UseHeaderChecking);
      Assert.Equal("x", read.Rules.Single().Expression);
      Assert.False(read.Rules[0].Enabled);
      Assert.Equal("user=me", read.Forms.Single().Parameters.Single());
      Assert.Equal("127.0.0.1:3128", read.Proxy.Address);
      // The lookup address carries a fragment and still finds the entry, so fragments are ignored
      // when `LinkMap` matches addresses.
      Assert.Equal(Net.Http.HttpStatusCode.NotFound, read.LinkMap[new Uri("http://127.0.0.1/a#frag")].HttpStatus);
      // `IsProject` looks at the file's content, not just whether it exists: a file with another
      // root element is refused.
      File.WriteAllText(fileName, "<other/>");
      Assert.False(WebCopyProject.IsProject(fileName));
      File.Delete(fileName);
    }

    [Fact]
    public void HeaderCheckingDownloadsOnlyWhatItReads()
    {
      using (TestServer server = new TestServer())
      {
        WebCopyProject project = new WebCopyProject { Uri = server.BaseUri.ToString(), UseHeaderChecking = true };

        server.Pages["/"] = TestServer.Html("<a href=\"a.png\">a</a>");
        server.Pages["/a.png"] = TestServer.Text("image/png", "png");
        new WebsiteCopier(project).Analyze();

        // With header checking on, each address gets a HEAD first. HTML is then fetched with GET
        // so its links can be read, while `a.png` is never downloaded.
        Assert.Equal(new[] { "HEAD /", "GET /", "HEAD /a.png" }, server.Requests.Select(r => r.Method + " " + r.Path));
        // The content type is filled in from the HEAD response alone.
        Assert.Equal("image/png", project.LinkMap[new Uri(server.BaseUri, "a.png")].ContentType);
      }
    }

    [Fact]
    public void RedirectsAreFollowedUpToTheChainLimit()
    {
      using (TestServer server = new TestServer())
      {
        // With a limit of 1, `/r1` to `/r2` is the one allowed link, so `/r2` is fetched and shows
        // 301. Going on from `/r2` to `/r3` would be a second link, so `/r3` is skipped.
        WebCopyProject project = new WebCopyProject { Uri = server.BaseUri + "r1", MaximumRedirectChainLinks = 1 };

        server.Pages["/r1"] = TestServer.Redirect("/r2");
        server.Pages["/r2"] = TestServer.Redirect("/r3");
        new WebsiteCopier(project).Analyze();

        Assert.Equal(Net.Http.HttpStatusCode.MovedPermanently, project.LinkMap[new Uri(server.BaseUri, "r2")].HttpStatus);
        Assert.Equal(SkipReason.TooManyRedirects, project.LinkMap[new Uri(server.BaseUri, "r3")].SkipReason);
      }
    }

    [Fact]
    public void TheFirstEnabledMatchingRuleExcludesOrIncludes()
    {
      using (TestServer server = new TestServer())
      {
        WebCopyProject project = new WebCopyProject { Uri = server.BaseUri.ToString() };
        string external = "http://localhost:" + server.BaseUri.Port + "/ext";

        server.Pages["/"] = TestServer.Html("<a href=\"private/a.html\">a</a><a href=\"PRIVATE/keep.html\">k</a><a href=\"" + external + "\">e</a>");
        project.Rules.Add(new Rule { Expression = "keep", Options = RuleOptions.Include });
        // This rule sets no `Options`, and the asserts show it excludes what it matches.
        project.Rules.Add(new Rule { Expression = "private/" });
        project.Rules.Add(new Rule { Expression = "/ext", Options = RuleOptions.Include, Enabled = false });
        new WebsiteCopier(project).Analyze();

        Assert.Equal(SkipReason.Excluded, project.LinkMap[new Uri(server.BaseUri, "private/a.html")].SkipReason);
        // `keep.html` matches the include rule first, so the exclude rule after it never decides
        // this address.
        Assert.Equal(SkipReason.None, project.LinkMap[new Uri(server.BaseUri, "PRIVATE/keep.html")].SkipReason);
        Assert.Equal(SkipReason.ExternalLink, project.LinkMap[new Uri(external)].SkipReason);
        // Excluded and external addresses are never requested at all.
        Assert.Equal(new[] { "/", "/PRIVATE/keep.html" }, server.Requests.Select(r => r.Path));
      }
    }

    [Fact]
    public void QualityValueListsParseAndFormat()
    {
      // Spaces around items and an upper-case `Q` are accepted. `ToString` writes `, ` between
      // items and a lower-case `q`, and keeps `q=0`.
      Assert.True(QualityValueCollection.TryParse(" en-GB , en;q=0.8,fr;Q=0", out QualityValueCollection list));
      Assert.Equal("en-GB, en;q=0.8, fr;q=0", list.ToString());

      // Each of these is refused: an empty string, a quality above 1, an unknown parameter, a
      // parameter with no value, and a missing value before the semicolon.
      foreach (string value in new[] { string.Empty, "en;q=2", "en;x=1", "en;q=1;b", ";q=0.5" })
      {
        Assert.False(QualityValueCollection.TryParse(value, out _), value);
      }
    }

    [Fact]
    public void EnabledFormsArePostedFirstAndAdditionalHostsAreCrawledAsTheSite()
    {
      using (TestServer server = new TestServer())
      {
        // Listing `localhost` as an additional host makes its links part of the site instead of
        // external.
        WebCopyProject project = new WebCopyProject { Uri = server.BaseUri.ToString(), AdditionalHosts = { "localhost" } };

        server.Pages["/"] = TestServer.Html("<a href=\"http://localhost:" + server.BaseUri.Port + "/extra.html\">x</a>");
        project.Forms.Add(new FormInfo { Uri = server.BaseUri + "login", Parameters = { "user=a b", "p=1" } });
        project.Forms.Add(new FormInfo { Uri = server.BaseUri + "off", Enabled = false });
        new WebsiteCopier(project).Analyze();

        // The enabled form is posted before the start page is fetched. The disabled form is never
        // sent.
        Assert.Equal(new[] { "POST /login", "GET /", "GET /extra.html" }, server.Requests.Select(r => r.Method + " " + r.Path));
        // Parameters are joined with `&`, and the space is escaped as `%20`.
        Assert.Equal("user=a%20b&p=1", server.Requests[0].Body);
        Assert.StartsWith("localhost:", server.Requests[2].Headers["Host"]);
      }
    }

    /// <summary>
    /// Builds a link with a preset content type without fetching it, so `GetLocalFileName` can be
    /// tested without a server.
    /// </summary>
    private static LinkInfo Link(string uri, string contentType) => new LinkInfo(new Uri(uri)) { ContentType = contentType };
  }
}
