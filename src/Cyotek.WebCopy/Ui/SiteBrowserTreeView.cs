using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cyotek.Web.Crawler.Ui
{
  [Flags]
  public enum SiteBrowserTextParts
  {
    None = 0,
    FolderName = 1,
    PageFolderPath = 2,
    PageName = 4,
    PageTitle = 8,
    PageUri = 16
  }

  /// <summary>A host, folder or page of the site map; a folder's children are made when it is first expanded.</summary>
  public class CrawlerTreeNode : TreeNode
  {
    internal CrawlerTreeNode(string name, string path)
    {
      this.Name = name;
      this.Path = path;
    }

    public bool IsFolder => this.Children.Count != 0;

    /// <summary>The link the node stands for; <c>null</c> for a folder that is no page itself.</summary>
    public LinkInfo LinkInfo { get; internal set; }

    /// <summary>The node's path below its host, e.g. "/docs/".</summary>
    public string Path { get; }

    internal List<CrawlerTreeNode> Children { get; } = new List<CrawlerTreeNode>();
  }

  public class CrawlerTreeNodeEventArgs : EventArgs
  {
    public CrawlerTreeNodeEventArgs(CrawlerTreeNode node)
    {
      this.Node = node;
    }

    public CrawlerTreeNode Node { get; }
  }

  /// <summary>The site map: the project's links as hosts, folders and pages.</summary>
  public class SiteBrowserTreeView : TreeView
  {
    public event EventHandler<CrawlerTreeNodeEventArgs> LoadedSubTree;

    public event EventHandler<CrawlerTreeNodeEventArgs> LoadingSubTree;

    public event EventHandler<TreeViewEventArgs> NodeActivated;

    /// <summary>The most child nodes a folder shows.</summary>
    public int MaximumChildren { get; set; } = 1000;

    public Color MissingItemColor { get; set; } = Color.Firebrick;

    public Color NewItemColor { get; set; } = Color.SeaGreen;

    public WebCrawlerProject Project { get; set; }

    public CrawlerTreeNode SelectedCrawlerNode => this.SelectedNode as CrawlerTreeNode;

    /// <summary>Shows the links that the crawl skipped too.</summary>
    public bool ShowExcludedItems { get; set; }

    public SiteBrowserTextParts TextParts { get; set; } = SiteBrowserTextParts.FolderName | SiteBrowserTextParts.PageName | SiteBrowserTextParts.PageTitle;

    public bool UseShellIcons { get; set; }

    public void Populate()
    {
      Dictionary<string, CrawlerTreeNode> nodes = new Dictionary<string, CrawlerTreeNode>();
      int scanIndex = this.Project == null ? 0 : LinkInfoListView.GetScanIndex(this.Project.LinkMap);

      this.BeginUpdate();
      this.Nodes.Clear();

      foreach (LinkInfo link in (this.Project?.LinkMap ?? Enumerable.Empty<LinkInfo>()).Where(l => UriHelpers.IsHttpOrHttps(l.Uri) && (this.ShowExcludedItems || l.SkipReason == SkipReason.None)).OrderBy(l => l.Address))
      {
        CrawlerTreeNode node = this.GetNode(nodes, link.Uri.Authority, link.Uri.AbsolutePath, link.Uri.Query);

        node.LinkInfo = link;
        node.ForeColor = link.ScanIndex < scanIndex ? this.MissingItemColor : link.FirstScanIndex == scanIndex && scanIndex > 1 ? this.NewItemColor : this.ForeColor;
      }

      foreach (CrawlerTreeNode root in nodes.Values.Where(n => n.Path == "/"))
      {
        this.Nodes.Add(root);
        this.PrepareNode(root);
      }

      this.EndUpdate();
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      if (e.Node is CrawlerTreeNode node && node.Nodes.Count == 1 && node.Nodes[0].GetType() == typeof(TreeNode))
      {
        CrawlerTreeNodeEventArgs args = new CrawlerTreeNodeEventArgs(node);

        this.LoadingSubTree?.Invoke(this, args);
        this.BeginUpdate();
        node.Nodes.Clear();

        foreach (CrawlerTreeNode child in node.Children.OrderBy(c => !c.IsFolder).ThenBy(c => c.Path).Take(this.MaximumChildren))
        {
          node.Nodes.Add(child);
          this.PrepareNode(child);
        }

        this.EndUpdate();
        this.LoadedSubTree?.Invoke(this, args);
      }

      base.OnBeforeExpand(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (e.KeyCode == Keys.Enter && this.SelectedNode != null)
      {
        this.NodeActivated?.Invoke(this, new TreeViewEventArgs(this.SelectedNode));
      }
    }

    protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
    {
      base.OnNodeMouseDoubleClick(e);
      this.NodeActivated?.Invoke(this, new TreeViewEventArgs(e.Node));
    }

    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
      base.OnNodeMouseClick(e);

      if (e.Button == MouseButtons.Right)
      {
        this.SelectedNode = e.Node;
      }
    }

    private CrawlerTreeNode GetNode(Dictionary<string, CrawlerTreeNode> nodes, string host, string path, string query)
    {
      string key = host + path + query;

      if (!nodes.TryGetValue(key, out CrawlerTreeNode node))
      {
        string trimmed = path.TrimEnd('/');

        node = new CrawlerTreeNode(path == "/" ? host : trimmed.Substring(trimmed.LastIndexOf('/') + 1) + query, path + query);
        nodes.Add(key, node);

        if (path != "/")
        {
          this.GetNode(nodes, host, trimmed.Substring(0, trimmed.LastIndexOf('/') + 1), string.Empty).Children.Add(node);
        }
      }

      return node;
    }

    private void PrepareNode(CrawlerTreeNode node)
    {
      List<string> parts = new List<string>();
      LinkInfo link = node.LinkInfo;

      if (node.IsFolder || link == null)
      {
        parts.Add(node.Path == "/" || this.TextParts.HasFlag(SiteBrowserTextParts.FolderName) ? node.Name : node.Path);
        node.Nodes.Add(new TreeNode());
      }
      else
      {
        if (this.TextParts.HasFlag(SiteBrowserTextParts.PageName))
        {
          parts.Add(node.Name);
        }

        if (this.TextParts.HasFlag(SiteBrowserTextParts.PageTitle) && !string.IsNullOrEmpty(link.Title))
        {
          parts.Add(link.Title);
        }

        if (this.TextParts.HasFlag(SiteBrowserTextParts.PageFolderPath))
        {
          parts.Add(node.Path.Substring(0, node.Path.TrimEnd('/').LastIndexOf('/') + 1));
        }

        if (this.TextParts.HasFlag(SiteBrowserTextParts.PageUri))
        {
          parts.Add(link.Address);
        }
      }

      node.Text = parts.Count == 0 ? node.Name : string.Join(" - ", parts);
    }
  }
}
