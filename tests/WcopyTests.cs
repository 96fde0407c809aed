/*
 * Tests the wcopy console program by running its exe under mono against a TestServer site under
 * /site/, in a fresh temporary folder for each test. The home page links to a query-string page, a
 * page above the start folder, a page on another host and an image, and its stylesheet refers to
 * the same image. Run makes that folder the working directory, so relative -o paths, input lists
 * and project files resolve inside it. Dispose stops the server and deletes the folder with all it
 * holds.
 */
using System;
using System.IO;

using System.Linq;
using System.Reflection;
using Cyotek.Web.Crawler;
using Cyotek.WebCopy.CommandLineInterface;
using Xunit;

namespace Cyotek.Tests
{
  /// <summary>The jobs of the wcopy console program, run from its exe against a served site.</summary>
  public sealed class WcopyTests : IDisposable
  {
    private readonly string _folder = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wcopy-" + Guid.NewGuid().ToString("N"))).FullName;

    private readonly TestServer _server = new TestServer();

    public WcopyTests()
    {
      // The &amp; in the page link decodes to &, which is why the page is stored under ?id=1&x=2.
      _server.Pages["/site/"] = TestServer.Html("<html><head><title>Home</title><link rel=\"stylesheet\" href=\"style.css\"></head><body>" +
        "<a href=\"page.html?id=1&amp;x=2\">Page</a> <a href=\"../outside.html\">Up</a> <a href=\"http://localhost:1/ext.html\">Ext</a> <img src=\"img/logo.png\"></body></html>");
      _server.Pages["/site/style.css"] = TestServer.Text("text/css", "body { background: url(\"img/logo.png\"); }");
      _server.Pages["/site/page.html?id=1&x=2"] = TestServer.Html("<html><body><a href=\"./\">Home</a></body></html>");
      _server.Pages["/site/img/logo.png"] = TestServer.Text("image/png", "PNG");
      _server.Pages["/site/other.html"] = TestServer.Html("<html><body>Other</body></html>");
    }

    public void Dispose()
    {
      _server.Dispose();
      System.IO.Directory.Delete(_folder, true);
    }

    [Fact]
    public void DownloadWritesToStandardOutputOrFile()
    {
      Uri uri = new Uri(_server.BaseUri, "site/other.html");
      ProgramRun toOutput = this.Run(uri.ToString());
      // Relative -o paths resolve against the working folder; the sub folder for sub/saved.html is
      // created by the program, and "." saves under the name taken from the address.
      ProgramRun toFile = this.Run(uri.ToString(), "-o", "sub/saved.html");
      ProgramRun toFolder = this.Run(uri.ToString(), "-o", ".");

      Assert.Equal(0, toOutput.ExitCode);
      Assert.Equal("<html><body>Other</body></html>", toOutput.Output);
      Assert.Equal(0, toFile.ExitCode);
      Assert.Equal(toOutput.Output, File.ReadAllText(Path.Combine(_folder, "sub", "saved.html")));
      Assert.Equal(0, toFolder.ExitCode);
      Assert.True(File.Exists(Path.Combine(_folder, "other.html")));

      // run in this process, the file is whole as soon as the run returns
      Assert.Equal(0, new WebCopyCommandRunner(new[] { uri.ToString(), "-o", Path.Combine(_folder, "now.html") }).Run());
      Assert.Equal(toOutput.Output, File.ReadAllText(Path.Combine(_folder, "now.html")));
    }

    [Fact]
    public void RequestSwitchesReachTheServer()
    {
      string cookieFile = Path.Combine(_folder, "cookies.txt");
      string jar = Path.Combine(_folder, "jar.txt");
      ProgramRun run;
      TestServer.Request request;

      // A tab-separated cookie-file line: domain, subdomain flag, path, secure flag, expiry, name
      // and value.
      File.WriteAllText(cookieFile, "127.0.0.1\tFALSE\t/\tFALSE\t0\tfromfile\tf1\n");
      _server.Pages["/echo"] = TestServer.Text("text/plain", "ok");
      _server.Pages["/echo"].Headers["Set-Cookie"] = "fromserver=s1; Path=/";

      // --cookie is given once as a name=value pair and once as a file; -c names the file the
      // received cookies are written to.
      run = this.Run(_server.BaseUri + "echo", "--header", "X-Test: a:b", "--useragent", "TestAgent/2", "--cookie", "given=g1", "--cookie", cookieFile, "-c", jar);
      request = _server.Requests.Single();

      Assert.Equal(0, run.ExitCode);
      // Only the first colon separates the header name, so the value keeps its own colon.
      Assert.Equal("a:b", request.Headers["X-Test"]);
      Assert.Equal("TestAgent/2", request.Headers["User-Agent"]);
      Assert.Contains("given=g1", request.Headers["Cookie"]);
      Assert.Contains("fromfile=f1", request.Headers["Cookie"]);
      Assert.Contains("\tfromserver\ts1", File.ReadAllText(jar));
    }

    [Fact]
    public void ProxySwitchesSendTheRequestThroughTheProxy()
    {
      // Acting as the proxy, the server answers 407 to any request without Proxy-Authorization.
      _server.Handler = request => request.Headers.ContainsKey("Proxy-Authorization") ? TestServer.Text("text/plain", "via proxy") : new TestServer.Response { Status = 407, Headers = { ["Proxy-Authenticate"] = "Basic realm=\"p\"" } };

      ProgramRun run = this.Run("http://proxied.test/page", "--proxy", _server.BaseUri.Authority, "--proxy-user", "u", "--proxy-password", "p");

      Assert.Equal(0, run.ExitCode);
      Assert.Equal("via proxy", run.Output);
      Assert.Equal("http://proxied.test/page", _server.Requests.Last().Target);
      // The Basic credentials are u and p joined by a colon and base64-encoded.
      Assert.Equal("Basic dTpw", _server.Requests.Last().Headers["Proxy-Authorization"]);
    }

    [Fact]
    public void XPathPrintsTheSelectedValues()
    {
      ProgramRun text = this.Run(_server.BaseUri + "site/", "--xpath", "//title");
      ProgramRun attributes = this.Run(_server.BaseUri + "site/", "--xpath", "//a", "--xpath-select", "href", "--xpath-separator", "|");

      Assert.Equal("Home", text.Output);
      // Attribute values are printed decoded, &amp; as &, joined by the separator.
      Assert.Equal("page.html?id=1&x=2|../outside.html|http://localhost:1/ext.html", attributes.Output);
    }

    [Fact]
    public void RecursiveCopySavesTheSiteAndRewritesItsLinks()
    {
      // A recursive copy needs -o to name an existing folder, so it is created first; the error
      // theory passes a missing one.
      ProgramRun run = this.Run(_server.BaseUri + "site/", "--recursive", "-o", System.IO.Directory.CreateDirectory(Path.Combine(_folder, "out")).FullName);
      string index = File.ReadAllText(Path.Combine(_folder, "out", "site", "index.html"));
      string page = System.IO.Directory.GetFiles(Path.Combine(_folder, "out", "site"), "page-*.html").Single();

      Assert.Equal(0, run.ExitCode);
      // Each crawled address is printed as the address, three dots and the outcome or skip reason.
      Assert.Contains(_server.BaseUri + "outside.html... " + SkipReason.TargetParentExcluded.GetEnumDescription(), run.Output);
      Assert.Contains("http://localhost:1/ext.html... " + SkipReason.ExternalLink.GetEnumDescription(), run.Output);
      Assert.Contains(_server.BaseUri + "site/style.css... OK", run.Output);
      Assert.True(File.Exists(Path.Combine(_folder, "out", "site", "img", "logo.png")));
      // The query-string page is saved under a generated page-*.html name and the home page's link
      // points to it; the link outside the start folder becomes absolute.
      Assert.Contains("href=\"" + Path.GetFileName(page) + "\"", index);
      Assert.Contains("href=\"" + _server.BaseUri + "outside.html\"", index);
      // The page's ./ link to the folder is rewritten to the saved index.html.
      Assert.Contains("href=\"index.html\"", File.ReadAllText(page));
      Assert.Contains("url(\"img/logo.png\")", File.ReadAllText(Path.Combine(_folder, "out", "site", "style.css")));
      Assert.DoesNotContain(_server.Requests, r => r.Path == "/outside.html");
    }

    [Fact]
    public void NoMapLeavesTheSavedLinksAlone()
    {
      this.Run(_server.BaseUri + "site/", "--recursive", "-o", ".", "--nomap");

      // With --nomap the href stays exactly as served, entity included.
      Assert.Contains("href=\"page.html?id=1&amp;x=2\"", File.ReadAllText(Path.Combine(_folder, "site", "index.html")));
    }

    [Fact]
    public void ProjectFileRunsWithTheSwitchesOnTop()
    {
      // -o on the command line replaces the project's save folder, which the test then finds was
      // never created.
      WebCopyProject project = new WebCopyProject { Uri = _server.BaseUri + "site/", SaveFolder = Path.Combine(_folder, "unused"), CreateFolderForDomain = false };
      ProgramRun run;

      // The rule's expression is a regular expression with the dot escaped; it matches style.css,
      // which the run then reports as excluded.
      project.Rules.Add(new Rule { Expression = "style\\.css" });
      project.Write(Path.Combine(_folder, "site.cwp"));
      run = this.Run("site.cwp", "-o", "copy");

      Assert.Equal(0, run.ExitCode);
      Assert.True(File.Exists(Path.Combine(_folder, "copy", "site", "index.html")));
      Assert.False(System.IO.Directory.Exists(project.SaveFolder));
      Assert.Contains("style.css... " + SkipReason.Excluded.GetEnumDescription(), run.Output);
    }

    [Fact]
    public void InputListStartsFromItsFirstAddressAndCrawlsTheOthers()
    {
      // The list gives other.html first, then a # comment line and then the site's start page.
      File.WriteAllText(Path.Combine(_folder, "list.txt"), _server.BaseUri + "site/other.html\n# comment\n" + _server.BaseUri + "site/\n");

      ProgramRun run = this.Run("-i", "list.txt", "--recursive", "-o", ".");

      Assert.Equal(0, run.ExitCode);
      // The output starts with the first listed address; the saved logo shows the later address
      // was crawled as well.
      Assert.StartsWith(_server.BaseUri + "site/other.html... OK", run.Output);
      Assert.True(File.Exists(Path.Combine(_folder, "site", "img", "logo.png")));
    }

    [Theory]
    [InlineData((int)ExitCode.DownloadNotSpecified, Resources.MSG_NO_TARGET_DOWNLOAD)]
    [InlineData((int)ExitCode.UnsupportedProtocol, "Only http and https", "ftp://127.0.0.1/file")]
    [InlineData((int)ExitCode.ProjectFileNotFound, Resources.MSG_PROJECT_NOT_FOUND, "missing.cwp")]
    [InlineData((int)ExitCode.InvalidProject, Resources.MSG_TARGET_NOT_WEBCOPY_PROJECT, "plain.txt")]
    [InlineData((int)ExitCode.InvalidOutput, Resources.MSG_INVALID_OUTPUT_FOLDER, "{0}site/", "--recursive", "-o", "missing")]
    [InlineData((int)ExitCode.WebException, "404", "{0}missing.html")]
    public void ErrorsPrintTheirMessageAndReturnTheirCode(int expected, string message, params string[] arguments)
    {
      // plain.txt exists for the InvalidProject case, as a file that is not a project.
      File.WriteAllText(Path.Combine(_folder, "plain.txt"), "text");

      // {0} in an argument becomes the server's base address, so "{0}missing.html" names a missing
      // page on it; arguments without it pass unchanged, and the first case has no arguments at
      // all.
      ProgramRun run = this.Run(arguments.Select(a => string.Format(a, _server.BaseUri)).ToArray());

      Assert.Equal(expected, run.ExitCode);
      Assert.Contains(message, run.Error);
    }

    [Fact]
    public void HelpDocumentsEverySwitch()
    {
      ProgramRun run = this.Run("--help");

      // Every property of the options class with a named CommandLineArgumentAttribute must appear
      // in the help as --name followed by a space, and one with a short name also as "-s, --name",
      // with the switch name as the failure message.
      foreach (CommandLineArgumentAttribute argument in typeof(WebCopyCommandLineOptions).GetProperties().Select(p => p.GetCustomAttribute<CommandLineArgumentAttribute>()).Where(a => a?.Name != null))
      {
        Assert.Contains("--" + argument.Name + " ", run.Output);
        Assert.True(argument.ShortName == null || run.Output.Contains("-" + argument.ShortName + ", --" + argument.Name), argument.Name);
      }
    }

    private ProgramRun Run(params string[] arguments) => ProgramRun.Start("wcopy.exe", _folder, arguments);
  }
}
