/*
 * Tests the desktop link checker through its live window, and its crawler class directly, against
 * a TestServer site with a good page, a missing page, a redirect, an external missing page and a
 * mail link. The window tests type an address into the toolbar box, click the check button and
 * wait for that button to be enabled again. They then read the status text and the list rows.
 * HeadRequests instead routes a crawler through a second server acting as a proxy, so any host
 * name reaches it and the proxy's log shows which hosts were checked with HEAD.
 */
extern alias checker;

using System;
using System.Linq;
using System.Windows.Forms;
using Cyotek.Net.Http;
using Xunit;
using LinkCheckerClientForm = checker::Cyotek.WebCopy.LinkCheckerClient.LinkCheckerClientForm;
using LinkCheckerCrawler = checker::Cyotek.WebCopy.LinkChecker.LinkCheckerCrawler;

namespace Cyotek.Tests
{
  /// <summary>The jobs of the desktop link checker through its real window, and the rules of its crawler.</summary>
  [Collection("GUI")]
  public sealed class LinkCheckerTests : IDisposable
  {
    private readonly TestServer _server = new TestServer();

    public LinkCheckerTests()
    {
      _server.Pages["/"] = TestServer.Html("<a href=\"good.html\">good</a><a href=\"broken.html\">broken</a><a href=\"old\">redirect</a><a href=\"http://localhost:" + _server.BaseUri.Port + "/gone\">gone</a><a href=\"mailto:me@localhost\">mail</a>");
      _server.Pages["/good.html"] = TestServer.Html("good");
      _server.Pages["/old"] = TestServer.Redirect("/good.html");
    }

    public void Dispose() => _server.Dispose();

    [Fact]
    public void CheckListsEachLinkAndTheCounts()
    {
      using (GuiApp app = Start())
      {
        string address = _server.BaseUri.ToString();

        this.Check(app, address);

        Assert.Equal("Broken: 2   Not found: 2   Redirects: 1   External: 1   Ignored: 1", app.Do(() => StatusText(app.Form)));
        Assert.Contains(new[] { _server.BaseUri + "broken.html", "404", "Not Found" }, app.Do(() => Rows(app.Form)));
        Assert.Contains(new[] { _server.BaseUri + "old", "301", "Moved Permanently" }, app.Do(() => Rows(app.Form)));
        Assert.Contains(new[] { "mailto:me@localhost", string.Empty, "Skipped: not an HTTP address" }, app.Do(() => Rows(app.Form)));
        // The checked address is added to the address box's items, here as the first.
        Assert.Equal(address, app.Do(() => (string)AddressBox(app.Form).Items[0]));
      }
    }

    [Fact]
    public void AnOptionChangesTheNextCheckAndAnEmptyOrUnreadableAddressStartsNothing()
    {
      using (GuiApp app = Start())
      {
        // Clicks the SkipInternalLinks entry of the toolbar's only drop-down button before the
        // check starts.
        app.Do(() => ToolBar(app.Form).Items.OfType<ToolStripDropDownButton>().Single().DropDownItems[nameof(LinkCheckerCrawler.SkipInternalLinks)].PerformClick());
        this.Check(app, _server.BaseUri.ToString());

        // Only the external page is checked with HEAD; the site's own links are not.
        Assert.Equal(new[] { "/gone" }, _server.Requests.Where(r => r.Method == "HEAD").Select(r => r.Path));

        foreach (string address in new[] { " ", "not a url" })
        {
          // Neither the blank nor the malformed address starts a check: the prompt appears and the
          // six rows of the previous check stay.
          this.Check(app, address);

          Assert.Equal("Enter the address of the website to check.", app.Do(() => StatusText(app.Form)));
          Assert.Equal(6, app.Do(() => Rows(app.Form).Length));
        }
      }
    }

    [Fact]
    public void HostsAreRequestedAgainAsTheOptionsSay()
    {
      // With a test server as the proxy, any name reaches it: www.site.test is the site, a.www.site.test a
      // child host, site.test the parent, other.site.test a sibling and localhost an unrelated host.
      Assert.Equal(new[] { "/", "/child", "/parent", "/sibling", "/other", "/self" }, this.HeadRequests(null));

      // Each option is paired with the one path whose host it lets through; /other, on the
      // unrelated localhost, is checked whatever the options.
      foreach ((string option, string path) in new[] { ("CheckRelatedHosts", "/child"), ("CheckParentHosts", "/parent"), ("CheckSiblingHosts", "/sibling") })
      {
        Assert.Equal(new[] { path, "/other" }, this.HeadRequests(option));
      }
    }

    [Fact]
    public void ARefusedHeadIsRetriedWithGetOnlyWhenRetryWithGetIsSet()
    {
      LinkCheckerCrawler crawler = new LinkCheckerCrawler(_server.BaseUri) { SkipInternalLinks = true };

      _server.Pages["/"] = TestServer.Html("<a href=\"http://localhost" + ":" + _server.BaseUri.Port + "/nohead\">x</a>");
      _server.Handler = request => request.Path == "/nohead" ? (request.Method == "HEAD" ? new TestServer.Response { Status = 405 } : TestServer.Html("ok")) : null;
      // The first Analyze runs with RetryWithGet unset and sends one HEAD; the second, with it
      // set, sends HEAD then GET, and afterwards no broken link is counted.
      crawler.Analyze();
      crawler.RetryWithGet = true;
      crawler.Analyze();

      Assert.Equal(new[] { "HEAD", "HEAD", "GET" }, _server.Requests.Where(r => r.Path == "/nohead").Select(r => r.Method));
      Assert.Equal(0, crawler.BrokenLinkCount);
    }

    private static GuiApp Start() => new GuiApp(typeof(LinkCheckerClientForm).Assembly, () => Application.OpenForms.OfType<LinkCheckerClientForm>().FirstOrDefault());

    private static ComboBox AddressBox(Form form) => ToolBar(form).Items.OfType<ToolStripComboBox>().Single().ComboBox;

    /// <summary>
    /// Each list row becomes an array of its sub-item texts, read above as address, status code and
    /// status text.
    /// </summary>
    private static string[][] Rows(Form form) => form.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToArray();

    private static string StatusText(Form form) => form.Controls.OfType<StatusStrip>().Single().Items[0].Text;

    /// <summary>
    /// StatusStrip derives from ToolStrip, so the status bar is excluded to leave the one toolbar.
    /// </summary>
    private static ToolStrip ToolBar(Form form) => form.Controls.OfType<ToolStrip>().Single(strip => !(strip is StatusStrip));

    private void Check(GuiApp app, string address)
    {
      app.Do(() =>
      {
        AddressBox(app.Form).Text = address;
        ToolBar(app.Form).Items.OfType<ToolStripButton>().Single().PerformClick();
      });
      // The check is taken as finished once the check button reports Enabled again.
      app.WaitFor(() => ToolBar(app.Form).Items.OfType<ToolStripButton>().Single().Enabled);
    }

    /// <summary>Checks the site with SkipInternalLinks and only the named option, or with the defaults, and returns the paths requested with HEAD.</summary>
    private string[] HeadRequests(string option)
    {
      // a new proxy for each check, so no connection to a proxy that has closed it is reused
      using (TestServer proxy = new TestServer())
      {
        string port = ":" + proxy.BaseUri.Port;
        // The start address carries the proxy's port, so the /self link, with the same host and
        // port, is the site itself while the other hosts use the default port.
        LinkCheckerCrawler crawler = new LinkCheckerCrawler(new Uri("http://www.site.test" + port + "/"));

        proxy.Pages["/"] = TestServer.Html(string.Join(string.Empty, new[] { "a.www.site.test/child", "site.test/parent", "other.site.test/sibling", "localhost" + port + "/other", "www.site.test" + port + "/self" }.Select(link => "<a href=\"http://" + link + "\">x</a>")));
        // Every request goes to the proxy with the full address as its target, which Request.Path
        // reduces to the path for the comparisons.
        crawler.Settings.Proxy = new ProxySettings { Address = proxy.BaseUri.ToString() };

        if (option != null)
        {
          crawler.SkipInternalLinks = true;
          crawler.CheckParentHosts = crawler.CheckRelatedHosts = crawler.CheckSiblingHosts = false;
          // The option must be a property name of the crawler; for any other string GetProperty
          // returns null and SetValue then throws.
          typeof(LinkCheckerCrawler).GetProperty(option).SetValue(crawler, true);
        }

        crawler.Analyze();

        // With the defaults the start page itself also appears as "/"; with SkipInternalLinks
        // neither it nor /self does.
        return proxy.Requests.Where(r => r.Method == "HEAD").Select(r => r.Path).ToArray();
      }
    }
  }
}
