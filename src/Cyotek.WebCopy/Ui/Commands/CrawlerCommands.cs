/*
 * Menu and site-map commands that act on the current crawler project; each looks up its services
 * through the service manager at the moment it runs. CrawlerCommand gives them shared access to
 * the project, the crawler and the main window. It also provides helpers to prompt for an address,
 * show read-only text, and make the views show the project again after its link map changes. The
 * test and capture commands build a throwaway WebCrawler on the project's settings, so they
 * request pages as the project would without using the crawler service. The UriNodeCommand
 * subclasses are given a site-map tree and act on the link of its selected node, or of a node
 * passed as the parameter. Rules and forms are added by building a new collection and assigning it
 * to the project.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler.Resources;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.ApplicationServices.Commands;

namespace Cyotek.Web.Crawler.Ui.Commands
{
  /// <summary>Base of the commands that work on the current project and crawler.</summary>
  public abstract class CrawlerCommand : Command
  {
    /// <summary>
    /// Looked up on every access, so a command always sees the current service rather than one
    /// captured earlier.
    /// </summary>
    protected static WebCrawler Crawler => ServiceManager.Current.GetService<WebCrawler>();

    protected static IWin32Window Owner => ServiceManager.Current.Application as IWin32Window;

    protected static WebCrawlerProject Project => ServiceManager.Current.GetService<WebCrawlerProject>();

    /// <summary>Shows the project again in every view, e.g. after its link map changed.</summary>
    protected static void RefreshProject()
    {
      IWebCopyApplication application = ServiceManager.Current.GetService<IWebCopyApplication>();

      // Assigning the same project again is the step that makes the views show it anew; the dirty
      // flag then marks the application as having changes.
      application.Project = application.Project;
      ((IDirty)application).IsDirty = true;
    }

    /// <summary>Asks for an address, offering the project's; <c>null</c> when canceled.</summary>
    protected static Uri AskUri(string title)
    {
      // The project's address is offered as the starting value; every caller treats a null result
      // as nothing to do.
      string value = InputDialog.Ask(title, "&Address:", Project?.Uri);

      return value == null ? null : UriHelpers.SafeCreateHttpUri(value);
    }

    protected static void ShowText(string title, string text)
    {
      using (InputDialog dialog = new InputDialog(title))
      {
        // Callers join lines with "\n", but a multi-line TextBox on Windows breaks lines only at
        // Environment.NewLine, so the text is converted here.
        dialog.AddControl(string.Empty, new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Height = 260, Text = text.Replace("\n", Environment.NewLine) });
        dialog.AddButton("Close", DialogResult.Cancel);
        dialog.ShowDialog(Owner);
      }
    }
  }

  /// <summary>Opens the project's properties at a page.</summary>
  public abstract class ProjectPageCommand : CrawlerCommand
  {
    private readonly string _page;

    protected ProjectPageCommand(string text, string page)
    {
      this.Text = text;
      _page = page;
    }

    /// <summary>
    /// Opens the options dialog directly at the page given to the constructor.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => Application.ShowOptionsDialog(LocalizedText.ky(15945), _page);
  }

  [AutoLoad]
  public class RulesEditorCommand : ProjectPageCommand
  {
    public RulesEditorCommand()
      : base("&Rules...", WebCrawlerOptionPages.RulesPage)
    {
    }
  }

  [AutoLoad]
  public class FormsEditorCommand : ProjectPageCommand
  {
    public FormsEditorCommand()
      : base("&Forms...", WebCrawlerOptionPages.FormsPage)
    {
    }
  }

  [AutoLoad]
  public class OpenSiteInBrowserCommand : CrawlerCommand
  {
    public OpenSiteInBrowserCommand()
    {
      this.Text = "Open Website in &Browser";
    }

    /// <summary>
    /// Stays available while a crawl is running.
    /// </summary>
    protected override bool EnabledWhenBusy => true;

    /// <summary>
    /// Disabled when there is no project or when its address is not http or https.
    /// </summary>
    protected override bool CanExecute() => UriHelpers.IsHttpOrHttps(Project?.Uri);

    protected override void ExecuteCore(CommandSource source, object parameter) => ProcessHelpers.OpenUrl(Project.Uri);
  }

  [AutoLoad]
  public class ExportLinkMapToCsvCommand : CrawlerCommand
  {
    public ExportLinkMapToCsvCommand()
    {
      this.Text = "&Export Link Map...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*", DefaultExt = ".csv" })
      {
        // A file name passed as the parameter is used as is and skips the dialog; canceling the
        // dialog exports nothing.
        string fileName = parameter as string ?? (dialog.ShowDialog(Owner) == DialogResult.OK ? dialog.FileName : null);

        if (fileName != null)
        {
          new LinkMapExporter(Project.LinkMap).ExportToCsv(fileName);
        }
      }
    }
  }

  [AutoLoad]
  public class ClearLinkMapCommand : CrawlerCommand
  {
    public ClearLinkMapCommand()
    {
      this.Text = "&Clear Link Map";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Project.LinkMap.Clear();
      // Without the refresh, the views would keep showing the cleared links.
      RefreshProject();
    }
  }

  /// <summary>Drops the links that the latest scan did not find again.</summary>
  [AutoLoad]
  public class RemoveMissingLinksCommand : CrawlerCommand
  {
    public RemoveMissingLinksCommand()
    {
      this.Text = "&Remove Missing Links";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      // Entries whose scan index is below this one were not found again by that scan.
      int scanIndex = LinkInfoListView.GetScanIndex(Project.LinkMap);

      // Copied to a list first, so removing from the link map does not change the sequence being
      // enumerated.
      foreach (LinkInfo item in Project.LinkMap.Where(l => l.ScanIndex < scanIndex).ToList())
      {
        Project.LinkMap.Remove(item);
      }

      RefreshProject();
    }
  }

  /// <summary>Requests an address with the project's settings and shows the status, the headers and whether the project would crawl it.</summary>
  [AutoLoad]
  public class TestUrlCommand : CrawlerCommand
  {
    public TestUrlCommand()
    {
      this.Text = "Test &URL...";
    }

    public static string Test(Uri uri)
    {
      // A new crawler carrying the project's settings, so the test applies the project's settings
      // without touching the crawler that runs copies.
      WebCrawler crawler = new WebCrawler { Settings = Project };
      StringBuilder result = new StringBuilder();
      // CheckUri is called only when the project has an http or https address; otherwise the
      // report says the project has no address, and the reason is not used.
      SkipReason reason = UriHelpers.IsHttpOrHttps(Project.Uri) ? crawler.CheckUri(uri) : SkipReason.None;

      // For example, a skipped address reports "Crawled by the project: No (" followed by the skip
      // reason's description and ")".
      result.Append(uri).Append("\n\nCrawled by the project: ").Append(!UriHelpers.IsHttpOrHttps(Project.Uri) ? "No (the project has no address)" : reason == SkipReason.None ? "Yes" : "No (" + reason.GetEnumDescription() + ")").Append("\n\n");

      try
      {
        // Only the status line and headers are reported; the body is never read before Close.
        IHttpResponse response = crawler.TestRequest(uri);

        response.Close();
        result.Append("Status: ").Append((int)response.StatusCode).Append(' ').Append(HttpClient.GetStatusDesription(response.StatusCode)).Append("\n\n");

        for (int i = 0; i < response.Headers.Count; i++)
        {
          result.Append(response.Headers.GetKey(i)).Append(": ").Append(response.Headers.Get(i)).Append('\n');
        }
      }
      catch (Exception ex)
      {
        // Any failure, such as an unreachable host, is written into the report instead of being
        // thrown, using the innermost exception's message.
        result.Append("Error: ").Append(ex.GetBaseException().Message);
      }

      return result.ToString();
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      // An address passed as the parameter skips the prompt.
      Uri uri = parameter as Uri ?? AskUri("Test URL");

      if (uri != null)
      {
        ShowText("Test URL", Test(uri));
      }
    }
  }

  /// <summary>Shows which of the project's rules match an address.</summary>
  [AutoLoad]
  public class TestRulesCommand : CrawlerCommand
  {
    public TestRulesCommand()
    {
      this.Text = "Test Ru&les...";
    }

    public static string Test(Uri uri)
    {
      // Disabled rules are listed as well, marked ", disabled", so a rule that matches but is
      // switched off is still visible.
      Rule[] rules = Project.Rules.Where(r => r.IsMatch(uri)).ToArray();

      // Each line shows a rule's expression followed by its options in parentheses.
      return uri + "\n\n" + (rules.Length == 0 ? "No rule matches." : string.Join("\n", rules.Select(r => r.Expression + " (" + r.Options + (r.Enabled ? string.Empty : ", disabled") + ")")));
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Uri uri = parameter as Uri ?? AskUri("Test Rules");

      if (uri != null)
      {
        ShowText("Test Rules", Test(uri));
      }
    }
  }

  /// <summary>Reads the forms of a page and adds the chosen one to the project's forms.</summary>
  [AutoLoad]
  public class CaptureFormCommand : CrawlerCommand
  {
    public CaptureFormCommand()
    {
      this.Text = "Capture &Form...";
    }

    public static FormInfo[] GetForms(Uri uri)
    {
      HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
      // Fetched with a throwaway crawler built on the project's settings. HtmlAgilityPack then
      // reads the stream, taking the encoding from a byte order mark when one is present.
      IHttpResponse response = new WebCrawler { Settings = Project }.TestRequest(uri);

      using (Stream stream = response.GetResponseStream())
      {
        document.Load(stream, true);
      }

      response.Close();

      // SelectNodes returns null when nothing matches, hence the empty fallback. The name falls
      // back from name to id to a 1-based "Form n". The action is decoded from entities and
      // resolved against the page, so an empty action targets the page itself. The method defaults
      // to GET and is upper-cased. Each named input, textarea and select gives one "name=value"
      // parameter taken from its value attribute.
      return (document.DocumentNode.SelectNodes("//form") ?? Enumerable.Empty<HtmlAgilityPack.HtmlNode>()).Select((form, index) => new FormInfo
      {
        Name = form.GetAttributeValue("name", form.GetAttributeValue("id", "Form " + (index + 1))),
        Uri = new Uri(uri, HtmlAgilityPack.HtmlEntity.DeEntitize(form.GetAttributeValue("action", string.Empty))).AbsoluteUri,
        Method = form.GetAttributeValue("method", "GET").ToUpperInvariant(),
        Parameters = new Collections.FilterCollection(form.SelectNodes(".//input[@name]|.//textarea[@name]|.//select[@name]")?.Select(i => i.GetAttributeValue("name", string.Empty) + "=" + HtmlAgilityPack.HtmlEntity.DeEntitize(i.GetAttributeValue("value", string.Empty))) ?? Enumerable.Empty<string>())
      }).ToArray();
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      // The parameter is not used; the address is always asked for.
      Uri uri = AskUri("Capture Form");
      FormInfo[] forms = new FormInfo[0];

      try
      {
        forms = uri == null ? forms : GetForms(uri);
      }
      catch (Exception ex)
      {
        MessageWindow.Show(uri + "\n\nError: " + ex.GetBaseException().Message, MessageBoxIcon.Error);
        // The address is cleared after an error, so the "no forms" notice below is skipped.
        uri = null;
      }

      // A page with no forms gets the notice. A canceled or failed prompt also reaches this point
      // with no forms, but shows nothing.
      if (uri != null && forms.Length == 0)
      {
        MessageWindow.Show("The page has no forms.", MessageBoxIcon.Information);
      }
      else if (forms.Length != 0)
      {
        using (InputDialog dialog = new InputDialog("Capture Form"))
        {
          // Lists the forms by name; the chosen form is added only when the dialog closes with
          // Add.
          ComboBox list = dialog.AddControl("&Form:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = forms, DisplayMember = nameof(FormInfo.Name) });

          dialog.AddButton("Cancel", DialogResult.Cancel);
          dialog.AddButton("&Add", DialogResult.OK);

          if (dialog.ShowDialog(Owner) == DialogResult.OK)
          {
            AddForm((FormInfo)list.SelectedItem);
          }
        }
      }
    }

    private static void AddForm(FormInfo form)
    {
      // A new collection holding the old forms plus the new one is assigned, so the project's
      // Forms setter runs instead of the existing collection being changed in place.
      FormInfoCollection forms = new FormInfoCollection();

      foreach (FormInfo item in Project.Forms.Concat(new[] { form }))
      {
        forms.Add(item);
      }

      Project.Forms = forms;
    }
  }

  /// <summary>Shows or hides the skipped links in the site map.</summary>
  [AutoLoad]
  public class ShowExcludedItemsCommand : CrawlerCommand
  {
    public ShowExcludedItemsCommand()
    {
      this.Text = "Show &Excluded Items";
    }

    /// <summary>
    /// Shows as unchecked when the project explorer tree cannot be found.
    /// </summary>
    public override bool Checked => Tree?.ShowExcludedItems ?? false;

    private static SiteBrowserTreeView Tree => ServiceManager.Current.FindControl(Constants.ControlProjectExplorer) as SiteBrowserTreeView;

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Tree.ShowExcludedItems = !Tree.ShowExcludedItems;
      // The tree is rebuilt so the change shows at once.
      Tree.Populate();
    }
  }

  /// <summary>Base of the site-map commands, which act on the selected node (or the node they are given).</summary>
  public abstract class UriNodeCommand : CrawlerCommand
  {
    protected UriNodeCommand(string name, TreeView view, string text)
    {
      this.Name = name;
      this.Text = text;
      this.View = view;
    }

    protected TreeView View { get; }

    /// <summary>
    /// Null when nothing is selected or when the selected node is not a CrawlerTreeNode.
    /// </summary>
    protected LinkInfo Link => (this.View.SelectedNode as CrawlerTreeNode)?.LinkInfo;

    /// <summary>
    /// True only when a file was recorded for the link and that file still exists on disk.
    /// </summary>
    protected bool HasLocalFile => this.Link?.FileName != null && File.Exists(this.Link.FileName);

    /// <summary>
    /// Checks only the selection, even though ExecuteCore prefers a node passed as the parameter.
    /// </summary>
    protected override bool CanExecute() => this.Link != null;

    /// <summary>
    /// A CrawlerTreeNode passed as the parameter takes priority over the selected node.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => this.Execute((parameter as CrawlerTreeNode)?.LinkInfo ?? this.Link);

    protected abstract void Execute(LinkInfo link);
  }

  public class UriNodeOpenUrlCommand : UriNodeCommand
  {
    public UriNodeOpenUrlCommand(string name, TreeView view)
      : base(name, view, "&Open URL")
    {
    }

    protected override void Execute(LinkInfo link) => ProcessHelpers.OpenUrl(link.Address);
  }

  public class UriNodeOpenLocalFolderCommand : UriNodeCommand
  {
    public UriNodeOpenLocalFolderCommand(string name, TreeView view)
      : base(name, view, "Open Local F&older")
    {
    }

    protected override bool CanExecute() => this.HasLocalFile;

    /// <summary>
    /// Opens the folder that holds the saved file.
    /// </summary>
    protected override void Execute(LinkInfo link) => WindowsExplorer.OpenFolderInExplorer(Path.GetDirectoryName(link.FileName));
  }

  public class UriNodeOpenLocalFileCommand : UriNodeCommand
  {
    public UriNodeOpenLocalFileCommand(string name, TreeView view)
      : base(name, view, "Open Local &File")
    {
    }

    protected override bool CanExecute() => this.HasLocalFile;

    protected override void Execute(LinkInfo link) => ProcessHelpers.OpenUrl(link.FileName);
  }

  public class UriNodeEditLocalFileCommand : UriNodeCommand
  {
    public UriNodeEditLocalFileCommand(string name, TreeView view)
      : base(name, view, "&Edit Local File")
    {
    }

    protected override bool CanExecute() => this.HasLocalFile;

    /// <summary>
    /// On Unix, starts the editor named by VISUAL with the quoted file name, or xdg-open when that
    /// variable is not set. Elsewhere, uses the shell's "edit" verb for the file.
    /// </summary>
    protected override void Execute(LinkInfo link) => Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo(Environment.GetEnvironmentVariable("VISUAL") ?? "xdg-open", "\"" + link.FileName + "\"") : new ProcessStartInfo(link.FileName) { Verb = "edit", UseShellExecute = true });
  }

  public class UriNodeCopyUrlCommand : UriNodeCommand
  {
    public UriNodeCopyUrlCommand(string name, TreeView view)
      : base(name, view, "&Copy URL")
    {
    }

    protected override void Execute(LinkInfo link) => Clipboard.SetText(link.Address);
  }

  public class UriNodeLinkMapCommand : UriNodeCommand
  {
    public UriNodeLinkMapCommand(string name, TreeView view)
      : base(name, view, "&Link Map")
    {
    }

    /// <summary>
    /// Passes control to the link map command, with this link's address as its parameter.
    /// </summary>
    protected override void Execute(LinkInfo link) => ServiceManager.Current.CommandManager[typeof(ViewLinkMapCommand)].Execute(CommandSource.Menu, link.Uri);
  }

  /// <summary>Adds a rule that excludes the node's address.</summary>
  public class UriNodeAddRuleCommand : UriNodeCommand
  {
    public UriNodeAddRuleCommand(string name, TreeView view)
      : base(name, view, "&Add Rule")
    {
    }

    public static void AddRule(string expression)
    {
      RuleCollection rules = new RuleCollection();

      // Builds a new collection with the new rule last and assigns it, so the project's Rules
      // setter runs. Only Expression is set; every other rule property keeps its default.
      foreach (Rule rule in Project.Rules.Concat(new[] { new Rule { Expression = expression } }))
      {
        rules.Add(rule);
      }

      Project.Rules = rules;
    }

    protected override void Execute(LinkInfo link) => AddRule("^" + Regex.Escape(link.Address) + "$");
  }

  /// <summary>Adds a rule that excludes the folder of the node's address.</summary>
  public class UriNodeAutoRuleCommand : UriNodeCommand
  {
    public UriNodeAutoRuleCommand(string name, TreeView view)
      : base(name, view, "A&uto Rule")
    {
    }

    protected override void Execute(LinkInfo link) => UriNodeAddRuleCommand.AddRule("^" + Regex.Escape(new Uri(link.Uri, ".").AbsoluteUri));
  }

  public class UriNodeLinkPropertiesCommand : UriNodeCommand
  {
    public UriNodeLinkPropertiesCommand(string name, TreeView view)
      : base(name, view, "&Properties")
    {
    }

    protected override void Execute(LinkInfo link) => WebCrawlerUiHelpers.ShowLinkInfoProperties(link);
  }
}
