using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Net.Http;

namespace Cyotek.Web.Crawler.Ui
{
  /// <summary>Lists links with their status; <see cref="Include"/> chooses which links of a map are shown.</summary>
  public class LinkInfoListView : Cyotek.Windows.Forms.ListView
  {
    private LinkMap _linkMap;

    public LinkInfoListView()
    {
      this.View = View.Details;
      this.FullRowSelect = true;
      this.HideSelection = false;
      this.Columns.Add("Address", 360);
      this.Columns.Add("Status", 140);
      this.Columns.Add("Content Type", 140);
      this.Columns.Add("Size", 80, HorizontalAlignment.Right);
      this.Columns.Add("Details", 240);
    }

    public Color MissingItemColor { get; set; } = Color.Firebrick;

    public Color NewItemColor { get; set; } = Color.SeaGreen;

    public LinkInfo SelectedItem => this.SelectedItems.Count != 0 ? (LinkInfo)this.SelectedItems[0].Tag : null;

    /// <summary>Offers to open the selected link's saved file or its folder.</summary>
    public bool ShowLocalFileCommands
    {
      get => this.ContextMenuStrip != null;
      // The handlers read the selection when clicked; with nothing selected OpenLocal does
      // nothing.
      set => this.ContextMenuStrip = value ? new ContextMenuStrip { Items = { { "Open local &file", null, (s, e) => OpenLocal(this.SelectedItem, false) }, { "Open local f&older", null, (s, e) => OpenLocal(this.SelectedItem, true) } } } : null;
    }

    /// <summary>
    /// DefaultIfEmpty makes an empty map give 0 instead of throwing.
    /// </summary>
    public static int GetScanIndex(LinkMap linkMap) => linkMap.Select(l => l.ScanIndex).DefaultIfEmpty().Max();

    public static string GetStatusText(LinkInfo item)
    {
      // An error wins over the HTTP status, and a status of 0 means no response, so the skip
      // reason is shown.
      return item.Exception != null ? "Error" : item.HttpStatus != 0 ? (int)item.HttpStatus + " " + HttpClient.GetStatusDesription(item.HttpStatus) : item.SkipReason.GetEnumDescription();
    }

    /// <summary>
    /// Each streamed item is compared with its own scan index, so it is never shown as missing.
    /// </summary>
    public void AddItem(LinkInfo item) => this.Items.Add(this.CreateItem(item, item.ScanIndex));

    public new void Clear()
    {
      // Forgetting the map makes Reload do nothing until the next LoadFrom.
      _linkMap = null;
      this.Items.Clear();
    }

    public void LoadFrom(LinkMap linkMap)
    {
      int scanIndex = GetScanIndex(linkMap);

      _linkMap = linkMap;
      this.BeginUpdate();
      this.Items.Clear();
      // Every item is colored against the map's latest scan, whatever Include chooses.
      this.Items.AddRange(linkMap.Where(l => this.Include(l, scanIndex)).Select(l => this.CreateItem(l, scanIndex)).ToArray());
      this.EndUpdate();
    }

    protected virtual bool Include(LinkInfo item, int scanIndex) => true;

    protected void Reload()
    {
      if (_linkMap != null)
      {
        this.LoadFrom(_linkMap);
      }
    }

    private static void OpenLocal(LinkInfo item, bool folder)
    {
      if (item?.FileName != null && File.Exists(item.FileName))
      {
        ProcessHelpers.OpenUrl(folder ? Path.GetDirectoryName(item.FileName) : item.FileName);
      }
    }

    private ListViewItem CreateItem(LinkInfo item, int scanIndex)
    {
      // With latest scan 3, a link last seen in scan 2 is missing and one first seen in scan 3 is
      // new; in scan 1 every link is first seen, so nothing is marked new.
      return new ListViewItem(new[] { item.Address, GetStatusText(item), item.ContentType, item.ContentLength > 0 ? new FileSize(item.ContentLength).ToString() : string.Empty, item.ErrorText ?? item.Title })
      {
        Tag = item,
        ForeColor = item.ScanIndex < scanIndex ? this.MissingItemColor : item.FirstScanIndex == scanIndex && scanIndex > 1 ? this.NewItemColor : this.ForeColor
      };
    }
  }

  /// <summary>Lists each link as the copier processes it.</summary>
  public class ResultsListView : LinkInfoListView
  {
    public bool AutoScroll { get; set; }

    public void Bind(WebsiteCopier copier)
    {
      copier.Processed += (sender, e) =>
      {
        // A link missing from the map is skipped.
        LinkInfo item = copier.Settings.LinkMap[e.Uri];

        // BeginInvoke needs a handle and puts the add on the UI thread, as Processed may be raised
        // on another thread.
        if (this.IsHandleCreated && item != null)
        {
          this.BeginInvoke((Action)(() =>
          {
            this.AddItem(item);

            if (this.AutoScroll)
            {
              // The last item is the one just added.
              this.Items[this.Items.Count - 1].EnsureVisible();
            }
          }));
        }
      };
    }
  }

  /// <summary>Links that failed, of the latest scan or of every scan.</summary>
  public class PageErrorsListView : LinkInfoListView
  {
    private bool _showOnlyCurrent = true;

    public bool ShowOnlyCurrent
    {
      get => _showOnlyCurrent;
      set
      {
        _showOnlyCurrent = value;
        // Changing the filter reloads the last map loaded.
        this.Reload();
      }
    }

    /// <summary>
    /// A failure is an exception, an error text or a status of 400 or more.
    /// </summary>
    protected override bool Include(LinkInfo item, int scanIndex) => (item.Exception != null || item.ErrorText != null || (int)item.HttpStatus >= 400) && (!_showOnlyCurrent || item.ScanIndex == scanIndex);
  }

  public class SkippedPagesListView : LinkInfoListView
  {
    protected override bool Include(LinkInfo item, int scanIndex) => item.SkipReason != SkipReason.None && item.ScanIndex == scanIndex;
  }

  /// <summary>The HTML pages of the latest scan.</summary>
  public class PagesListView : LinkInfoListView
  {
    protected override bool Include(LinkInfo item, int scanIndex) => item.ScanIndex == scanIndex && HttpClient.IsSucessResponse(item.HttpStatus) && DocumentCrawlerCollection.GetMediaType(item.ContentType) == "text/html";
  }

  /// <summary>Links that the latest scan found for the first time, or did not find again.</summary>
  public class CrawlDifferencesListView : LinkInfoListView
  {
    /// <summary>
    /// Same rules as the new and missing colors of the base list.
    /// </summary>
    protected override bool Include(LinkInfo item, int scanIndex) => (item.FirstScanIndex == scanIndex && scanIndex > 1) || item.ScanIndex < scanIndex;
  }

  /// <summary>Lists a project collection with a check box for each item's Enabled value, reloading when the project replaces it.</summary>
  public abstract class ProjectCollectionListView<T> : System.Windows.Forms.ListView
  {
    private Collection<T> _collection;

    private bool _doubleClicking;

    private bool _loading;

    private WebCrawlerProject _project;

    protected ProjectCollectionListView(params string[] columns)
    {
      foreach (string column in columns)
      {
        this.Columns.Add(column, 180);
      }
    }

    public Collection<T> Collection
    {
      get => _collection;
      set
      {
        _collection = value;
        this.LoadItems();
      }
    }

    public bool DisableItemCheckOnDoubleClick { get; set; }

    public WebCrawlerProject Project
    {
      get => _project;
      set
      {
        // The old project is unhooked so it no longer reloads this list once replaced.
        if (_project != null)
        {
          _project.PropertyChanged -= this.Project_PropertyChanged;
        }

        _project = value;

        if (value != null)
        {
          value.PropertyChanged += this.Project_PropertyChanged;
        }
      }
    }

    protected abstract string CollectionName { get; }

    protected abstract bool GetEnabled(T item);

    protected abstract string[] GetTexts(T item);

    protected override void OnItemCheck(ItemCheckEventArgs e)
    {
      if (_doubleClicking && this.DisableItemCheckOnDoubleClick)
      {
        // The second click of a double click would toggle the box; keeping the old value stops
        // that. OnMouseDown sets the flag before this runs.
        e.NewValue = e.CurrentValue;
      }

      base.OnItemCheck(e);
    }

    protected override void OnItemChecked(ItemCheckedEventArgs e)
    {
      base.OnItemChecked(e);

      // Loading adds items already checked, which raises this event; skipping it then and when
      // nothing changed keeps loading from marking the project dirty.
      if (!_loading && e.Item.Tag is T item && this.GetEnabled(item) != e.Item.Checked)
      {
        this.SetEnabled(item, e.Item.Checked);

        if (ServiceManager.Current.Application is IDirty dirty)
        {
          dirty.IsDirty = true;
        }
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      _doubleClicking = e.Clicks > 1;
      base.OnMouseDown(e);
    }

    protected abstract void SetEnabled(T item, bool enabled);

    private void LoadItems()
    {
      _loading = true;
      this.BeginUpdate();
      this.Items.Clear();

      // A null collection shows an empty list.
      foreach (T item in _collection ?? new Collection<T>())
      {
        this.Items.Add(new ListViewItem(this.GetTexts(item)) { Tag = item, Checked = this.GetEnabled(item) });
      }

      this.EndUpdate();
      _loading = false;
    }

    private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == this.CollectionName)
      {
        if (this.InvokeRequired)
        {
          // Change events may come from another thread; the property is read by name, so
          // CollectionName must name a project property that holds a Collection<T>.
          this.BeginInvoke((Action)(() => this.Collection = (Collection<T>)typeof(WebCrawlerProject).GetProperty(this.CollectionName).GetValue(_project)));
        }
        else
        {
          this.Collection = (Collection<T>)typeof(WebCrawlerProject).GetProperty(this.CollectionName).GetValue(_project);
        }
      }
    }
  }

  public class RulesListView : ProjectCollectionListView<Rule>
  {
    private FeatureSupport _featureSupport = FeatureSupport.All;

    public RulesListView()
      : base("Expression", "Options")
    {
    }

    /// <summary>The list is disabled when the project does not support rules.</summary>
    public FeatureSupport FeatureSupport
    {
      get => _featureSupport;
      set
      {
        _featureSupport = value;
        // The list is disabled unless the Rules flag is set.
        this.Enabled = value.HasFlag(FeatureSupport.Rules);
      }
    }

    protected override string CollectionName => nameof(WebCrawlerProject.Rules);

    protected override bool GetEnabled(Rule item) => item.Enabled;

    protected override string[] GetTexts(Rule item) => new[] { item.Expression, item.Options.ToString() };

    protected override void SetEnabled(Rule item, bool enabled) => item.Enabled = enabled;
  }

  public class FormsListView : ProjectCollectionListView<FormInfo>
  {
    public FormsListView()
      : base("Name", "Address")
    {
    }

    protected override string CollectionName => nameof(WebCrawlerProject.Forms);

    protected override bool GetEnabled(FormInfo item) => item.Enabled;

    protected override string[] GetTexts(FormInfo item) => new[] { item.Name, item.Uri };

    protected override void SetEnabled(FormInfo item, bool enabled) => item.Enabled = enabled;
  }
}
