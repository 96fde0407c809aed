/*
 * Report views of the crawled site and the commands that open them as tabs in the main window.
 * WebsiteSizeView groups successful downloads by content type and adds a total. LinkMapView lists
 * every address, and on selection fills in that address's outgoing links and the pages that link
 * to it. ReportListCommand builds its drop-down from the two report commands. Choosing an item
 * runs the list command itself with the chosen command as its parameter, and the list command then
 * executes that command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Ui;

namespace Cyotek.WebCopy.ApplicationServices.Commands
{
  /// <summary>The size of the site's downloaded content by content type, and in total.</summary>
  public class WebsiteSizeView : System.Windows.Forms.ListView, IViewerInterface
  {
    public WebsiteSizeView(LinkMap linkMap)
    {
      this.View = View.Details;
      this.FullRowSelect = true;
      this.Columns.Add("Content Type", 240);
      this.Columns.Add("Files", 80, HorizontalAlignment.Right);
      this.Columns.Add("Size", 120, HorizontalAlignment.Right);

      // Rows arrive largest group first, with the Total row last.
      foreach (Tuple<string, int, long> row in GetSizes(linkMap))
      {
        this.Items.Add(new ListViewItem(new[] { row.Item1, row.Item2.ToString(), new FileSize(row.Item3).ToString() }));
      }
    }

    /// <summary>Returns the files and bytes of the latest scan's successful downloads by content type, then the total (content type "Total").</summary>
    public static IList<Tuple<string, int, long>> GetSizes(LinkMap linkMap)
    {
      int scanIndex = LinkInfoListView.GetScanIndex(linkMap);
      // Links with no length or with a failed status are dropped before grouping, so they count in
      // neither a group nor the total.
      LinkInfo[] links = linkMap.Where(l => l.ScanIndex == scanIndex && HttpClient.IsSucessResponse(l.HttpStatus) && l.ContentLength > 0).ToArray();

      // Parameters are ignored, so "text/html; charset=utf-8" and "text/html" fall into one group,
      // and links without a type go under "(none)". Example: pages of 1000 and 3000 bytes and an
      // image of 5000 give the image row (1 file, 5000), then text/html (2, 4000), then Total (3,
      // 9000).
      return links.GroupBy(l => DocumentCrawlerCollection.GetMediaType(l.ContentType) ?? "(none)").OrderByDescending(g => g.Sum(l => l.ContentLength)).Select(g => Tuple.Create(g.Key, g.Count(), g.Sum(l => l.ContentLength))).Concat(new[] { Tuple.Create("Total", links.Length, links.Sum(l => l.ContentLength)) }).ToList();
    }
  }

  /// <summary>Each address with the links it holds and the pages that link to it.</summary>
  public class LinkMapView : SplitContainer, IViewerInterface
  {
    private readonly ListBox _addresses = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    private readonly ListBox _links = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    private readonly LinkMap _linkMap;

    private readonly ListBox _referrers = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    public LinkMapView(LinkMap linkMap)
    {
      // A split inside the split: the right side stacks the outgoing links above the referrers.
      SplitContainer lists = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };

      _linkMap = linkMap;
      // The label is added after its list box so that it docks first, at the top, and the filling
      // list takes the space below it.
      lists.Panel1.Controls.AddRange(new Control[] { _links, new Label { Text = "Links on this page", Dock = DockStyle.Top } });
      lists.Panel2.Controls.AddRange(new Control[] { _referrers, new Label { Text = "Pages that link here", Dock = DockStyle.Top } });
      this.Panel1.Controls.Add(_addresses);
      this.Panel2.Controls.Add(lists);
      this.SplitterDistance = 300;
      // The items are the map's address strings, sorted; ShowLinks casts the selected one back to
      // a string.
      _addresses.Items.AddRange(linkMap.Select(l => (object)l.Address).OrderBy(a => a).ToArray());
      // Each change of selection rebuilds both lower lists; clearing the selection passes null and
      // leaves them empty.
      _addresses.SelectedIndexChanged += (sender, e) => this.ShowLinks(_addresses.SelectedItem as string);
    }

    public IEnumerable<string> Links => _links.Items.Cast<string>();

    public IEnumerable<string> Referrers => _referrers.Items.Cast<string>();

    /// <summary>
    /// A null URI clears the selection, which through ShowLinks empties both lower lists.
    /// </summary>
    public void SelectAddress(Uri uri) => _addresses.SelectedItem = uri == null ? null : LinkMap.GetKey(uri);

    private void ShowLinks(string address)
    {
      _links.Items.Clear();
      _referrers.Items.Clear();

      if (address != null)
      {
        // The ?. and ?? mean an address that the indexer returns null for simply shows no links.
        _links.Items.AddRange(_linkMap[address]?.Links.Cast<object>().ToArray() ?? new object[0]);
        // Referrers are found by testing every entry's links for this address, so each selection
        // walks the whole map.
        _referrers.Items.AddRange(_linkMap.Where(l => l.Links.Contains(address)).Select(l => (object)l.Address).ToArray());
      }
    }
  }

  /// <summary>Base of the commands that show a report in a tab of the main window.</summary>
  public abstract class ReportCommand : WebCopyCommand
  {
    protected override bool EnabledWhenBusy => true;

    /// <summary>
    /// Adds the view to the first TabbedViewHost the window has; First throws if the window has
    /// none.
    /// </summary>
    protected static TabPage ShowView(string name, string text, Control view) => Application.GetControls<TabbedViewHost>().First().AddView(name, text, view);
  }

  [AutoLoad]
  public class ViewWebsiteSizeCommand : ReportCommand
  {
    public ViewWebsiteSizeCommand()
    {
      this.Text = "Website &Size";
    }

    /// <summary>
    /// The totals are worked out once, when the view is built, and do not follow later scans.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => ShowView("websiteSizeReport", "Website Size", new WebsiteSizeView(Project.LinkMap));
  }

  [AutoLoad]
  public class ViewLinkMapCommand : ReportCommand
  {
    public ViewLinkMapCommand()
    {
      this.Text = "&Link Map";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      LinkMapView view = new LinkMapView(Project.LinkMap);

      ShowView("linkMapReport", "Link Map", view);
      // Selected after the view has been added; a Uri parameter preselects that address, and any
      // other parameter leaves nothing selected.
      view.SelectAddress(parameter as Uri);
    }
  }

  /// <summary>Offers the reports; choosing one shows it.</summary>
  [AutoLoad]
  public class ReportListCommand : ReportCommand, IDropDownCommand
  {
    public ReportListCommand()
    {
      this.Text = "&Reports";
    }

    public IEnumerable<ToolStripItem> CreateDropDownItems()
    {
      // Each item wraps a report command fetched from the command manager by type; a click runs
      // this command with that one as the parameter.
      return new[] { typeof(ViewWebsiteSizeCommand), typeof(ViewLinkMapCommand) }.Select(type => ServiceManager.Current.CommandManager[type]).Select(command => (ToolStripItem)new ToolStripMenuItem(command.Text, null, (sender, e) => this.Execute(CommandSource.Menu, command)));
    }

    /// <summary>
    /// A parameter that is not a command does nothing.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => (parameter as ICommand)?.Execute(source);
  }
}
