/*
 * Builds a window that takes a web address, runs a LinkCheckerCrawler on a background thread and
 * lists each processed link as it arrives. The crawler's settings come from checkable menu items
 * named after its properties, which IsOptionChecked looks up by name. Each LinkProcessed event is
 * posted with BeginInvoke to the window's thread, where AddLink adds a row. When Analyze returns,
 * ShowTotals re-enables the Check button and shows the counts.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;
using Cyotek.WebCopy.LinkChecker;
using Cyotek.WebCopy.LinkCheckerClient.Properties;

namespace Cyotek.WebCopy.LinkCheckerClient
{
  /// <summary>The link checker's main window: an address box, the crawler's options, the links found and the totals.</summary>
  internal sealed class LinkCheckerClientForm : Form
  {
    private readonly ToolStripButton _checkButton = new ToolStripButton("&Check");

    private readonly ListView _linksList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, SmallImageList = new ImageList() };

    private readonly ToolStripDropDownButton _optionsButton = new ToolStripDropDownButton("&Options");

    private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel();

    private readonly MruToolStripComboBox _uriComboBox = new MruToolStripComboBox { AutoSize = false, Width = 400 };

    public LinkCheckerClientForm()
    {
      ToolStrip toolStrip = new ToolStrip();
      StatusStrip statusStrip = new StatusStrip();

      this.Text = "Link Checker";
      this.Size = new Size(800, 600);
      this.WindowState = ServiceManager.Current.GetService<StartupMode>() == StartupMode.Maximised ? FormWindowState.Maximized : FormWindowState.Normal;
      _uriComboBox.MostRecentlyUsed = new MostRecentlyUsed("LinkCheckerAddresses");
      _checkButton.Click += (sender, e) => this.Check();

      foreach (string option in new[] { nameof(LinkCheckerCrawler.CheckParentHosts), nameof(LinkCheckerCrawler.CheckRelatedHosts), nameof(LinkCheckerCrawler.CheckSiblingHosts), nameof(LinkCheckerCrawler.RetryWithGet), nameof(LinkCheckerCrawler.SkipInternalLinks) })
      {
        // The item's Name is the key IsOptionChecked uses. The three Check options start ticked,
        // and RetryWithGet and SkipInternalLinks start unticked.
        _optionsButton.DropDownItems.Add(new ToolStripMenuItem(option) { Name = option, CheckOnClick = true, Checked = option.StartsWith("Check") });
      }

      _linksList.Columns.Add("Address", 400);
      _linksList.Columns.Add("Status", 80);
      _linksList.Columns.Add("Description", 260);
      // AddLink picks images by position, so this order matters: 0 success, 1 redirect, 2 not
      // found, 3 any other status, 4 no status.
      _linksList.SmallImageList.Images.AddRange(new Image[] { Resources.LinkBitmap1, Resources.LinkBitmap2, Resources.LinkBitmap3, Resources.LinkBitmap4, Resources.LinkBitmap5 });
      toolStrip.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("&Address:"), _uriComboBox, _checkButton, new ToolStripSeparator(), _optionsButton });
      statusStrip.Items.Add(_statusLabel);
      this.Controls.AddRange(new Control[] { _linksList, toolStrip, statusStrip });
    }

    /// <summary>Checks the address in the box off the window's thread; an empty box, or one that holds no address, starts nothing.</summary>
    public void Check()
    {
      string address = _uriComboBox.Text.Trim();
      LinkCheckerCrawler crawler;

      // The pattern fails when no Uri comes back, so nothing starts and only the prompt is shown.
      if (!(UriHelpers.SafeCreateHttpUri(address) is Uri uri))
      {
        _statusLabel.Text = "Enter the address of the website to check.";
      }
      else
      {
        crawler = new LinkCheckerCrawler(uri)
        {
          CheckParentHosts = this.IsOptionChecked(nameof(LinkCheckerCrawler.CheckParentHosts)),
          CheckRelatedHosts = this.IsOptionChecked(nameof(LinkCheckerCrawler.CheckRelatedHosts)),
          CheckSiblingHosts = this.IsOptionChecked(nameof(LinkCheckerCrawler.CheckSiblingHosts)),
          RetryWithGet = this.IsOptionChecked(nameof(LinkCheckerCrawler.RetryWithGet)),
          SkipInternalLinks = this.IsOptionChecked(nameof(LinkCheckerCrawler.SkipInternalLinks))
        };
        // BeginInvoke queues the row for the window's thread and returns at once, so the crawl
        // does not wait for the list to update.
        crawler.LinkProcessed += (sender, e) => this.BeginInvoke((Action<LinkInfo>)this.AddLink, e.LinkInfo);
        _uriComboBox.MostRecentlyUsed.Add(address);
        _uriComboBox.MostRecentlyUsed = _uriComboBox.MostRecentlyUsed; // assigning the list refills the box
        _linksList.Items.Clear();
        // Stays disabled until ShowTotals runs, so a second crawl cannot start over the first.
        _checkButton.Enabled = false;
        _statusLabel.Text = "Checking " + address + "...";

        // A background thread does not keep the process alive if the window closes mid-crawl.
        new Thread(() =>
        {
          crawler.Analyze();
          this.BeginInvoke((Action<LinkCheckerCrawler>)this.ShowTotals, crawler);
        }) { IsBackground = true }.Start();
      }
    }

    private void AddLink(LinkInfo link)
    {
      int status = (int)link.HttpStatus;

      // A status of 0 means no HTTP status was recorded, so the Status cell is blank. The
      // description then comes from ErrorText or else the skip reason. Otherwise ErrorText wins
      // over the status text. For example, a 404 shows "404" and the not-found image at index 2.
      _linksList.Items.Add(new ListViewItem(new[] { link.Address, status == 0 ? string.Empty : status.ToString(), link.ErrorText ?? (status == 0 ? link.SkipReason.GetEnumDescription() : HttpClient.GetStatusDesription(link.HttpStatus)) })
      {
        Tag = link,
        ImageIndex = status == 0 ? 4 : HttpClient.IsSucessResponse(link.HttpStatus) ? 0 : HttpClient.IsRedirectResponse(link.HttpStatus) ? 1 : link.HttpStatus == Net.Http.HttpStatusCode.NotFound ? 2 : 3
      });
    }

    /// <summary>
    /// The name must be one added in the constructor. An unknown name gives a null item, and
    /// reading Checked then throws.
    /// </summary>
    private bool IsOptionChecked(string name) => ((ToolStripMenuItem)_optionsButton.DropDownItems[name]).Checked;

    private void ShowTotals(LinkCheckerCrawler crawler)
    {
      _checkButton.Enabled = true;
      _statusLabel.Text = string.Format("Broken: {0}   Not found: {1}   Redirects: {2}   External: {3}   Ignored: {4}", crawler.BrokenLinkCount, crawler.NotFoundCount, crawler.RedirectCount, crawler.ExternalBrokenCount, crawler.IgnoredCount);
    }
  }
}
