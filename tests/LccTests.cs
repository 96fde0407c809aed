using System;
using System.IO;
using System.Linq;
using Cyotek.WebCopy.LinkChecker;
using Xunit;

namespace Cyotek.Tests
{
  /// <summary>The jobs of the lcc link checker, and the counting of its crawler.</summary>
  public sealed class LccTests : IDisposable
  {
    private readonly TestServer _server = new TestServer();

    public LccTests()
    {
      string external = "http://localhost:" + _server.BaseUri.Port + "/";

      _server.Pages["/"] = TestServer.Html("<a href=\"good.html\">good</a><a href=\"broken.html\">broken</a><a href=\"old\">redirect</a><a href=\"" + external + "gone\">gone</a><a href=\"" + external + "nohead\">no head</a><a href=\"mailto:me@localhost\">mail</a>");
      _server.Pages["/good.html"] = TestServer.Html("good");
      _server.Pages["/old"] = TestServer.Redirect("/good.html");
      // For /nohead a HEAD gets 405 and any other method gets a page; for every other path the
      // handler returns null, so the server falls back to Pages.
      _server.Handler = request => request.Path == "/nohead" ? (request.Method == "HEAD" ? new TestServer.Response { Status = 405 } : TestServer.Html("ok")) : null;
    }

    public void Dispose() => _server.Dispose();

    [Fact]
    public void CheckPrintsEachLinkAndFailsOnABrokenOne()
    {
      ProgramRun run = ProgramRun.Start("lcc.exe", null, _server.BaseUri.ToString());

      // 1000 & 0xFF is 232, the low byte of 1000.
      Assert.Equal(1000 & 0xFF, run.ExitCode);
      Assert.Contains(_server.BaseUri + "good.html" + StringTable.GetString(29781) + StringTable.GetString(29767), run.Output);
      Assert.Contains("mailto:me@localhost" + StringTable.GetString(29781) + StringTable.GetString(29790), run.Output);
      Assert.Equal(new[] { "Not Found", "Not Found" }, run.Error.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
      Assert.EndsWith(StringTable.GetString(29949) + "\n", run.Output);
      // The refused HEAD is followed by a GET of the same path, in that order.
      Assert.Equal(new[] { "HEAD", "GET" }, _server.Requests.Where(r => r.Path == "/nohead").Select(r => r.Method));
    }

    [Fact]
    public void WithoutAnAddressItPrintsItsError()
    {
      ProgramRun run = ProgramRun.Start("lcc.exe", null);

      Assert.Equal(2, run.ExitCode);
      Assert.Equal(StringTable.GetString(30008), run.Error.Trim());
    }

    [Fact]
    public void CsvSwitchWritesTheLinkMap()
    {
      string fileName = Path.GetTempFileName();
      string[] rows;

      ProgramRun.Start("lcc.exe", null, _server.BaseUri.ToString(), "--" + StringTable.GetString(29716) + "=" + fileName);
      rows = File.ReadAllLines(fileName);

      Assert.Equal("Address,Status,Content Type,Size,Skip Reason,Error", rows[0]);
      // 7 is the byte length of the "missing" body the server sends for any unknown path.
      Assert.Contains(_server.BaseUri + "broken.html,404,text/html,7,None,", rows);
      Assert.Contains("http://localhost:" + _server.BaseUri.Port + "/gone,404,text/html,7,ExternalLink,", rows);
      File.Delete(fileName);
    }

    [Fact]
    public void HelpPrintsTheHelpResource()
    {
      ProgramRun run = ProgramRun.Start("lcc.exe", null, "--help");

      Assert.Equal(0, run.ExitCode);
      Assert.Contains("--" + StringTable.GetString(30039), run.Output);
      Assert.Contains("--" + StringTable.GetString(29716) + "=FILE", run.Output);
    }

    [Fact]
    public void CrawlerCountsEachKindOfResultOnce()
    {
      WebCopyCrawler crawler;

      // Rebuilds the root page from its current UTF-8 body with one more link, to port 1 on the
      // loopback address.
      _server.Pages["/"] = TestServer.Html(System.Text.Encoding.UTF8.GetString(_server.Pages["/"].Body) + "<a href=\"http://127.0.0.1:1/refused\">refused</a>");
      crawler = new WebCopyCrawler(_server.BaseUri);
      crawler.Analyze();

      Assert.Equal(3, crawler.ErrorCount);
      Assert.Equal(2, crawler.NotFoundCount);
      Assert.Equal(3, crawler.SuccessCount);
      Assert.Equal(2, crawler.ExternalLinkCount);
      Assert.Equal(1, crawler.NonHttpLinkCount);
      // However the crawler classifies the missing page, it asks the server for it only once.
      Assert.Single(_server.Requests, r => r.Path == "/broken.html");
    }

    [Fact]
    public void IncludingSubdomainsCountsARefusedHeadInsteadOfRetrying()
    {
      WebCopyCrawler crawler = new WebCopyCrawler(_server.BaseUri) { IncludeSubdomains = true, CrawlSameHostOnly = true };

      crawler.Analyze();

      // With these options the 405 ends the check: no GET follows the HEAD.
      Assert.Equal(new[] { "HEAD" }, _server.Requests.Where(r => r.Path == "/nohead").Select(r => r.Method));
      Assert.Equal(4, crawler.ErrorCount);
    }
  }
}
