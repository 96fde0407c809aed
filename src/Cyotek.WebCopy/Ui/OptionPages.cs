using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.WebCopy.ApplicationServices;

namespace Cyotek.Web.Crawler.Ui
{
  /// <summary>The pages of the project properties and add-ins dialogs.</summary>
  public static class WebCrawlerOptionPages
  {
    /// <summary>
    /// These names are both the page names and the property categories each page filters on, so
    /// they must match the project's CategoryAttribute values.
    /// </summary>
    public const string AdditionalHostsPage = "Additional Hosts";

    public const string AdditionalUrisPage = "Additional Addresses";

    public const string CopyPage = "Copy";

    public const string CrawlingPage = "Crawling";

    public const string FormsPage = "Forms";

    public const string HeadersPage = "Headers and Cookies";

    public const string ProxyPage = "Proxy";

    public const string RulesPage = "Rules";

    public const string UserAgentPage = "User Agent";

    /// <summary>The add-in assemblies that were loaded, with the commands they brought.</summary>
    public static OptionPage MetaProvidersAddinTab
    {
      get
      {
        OptionPage page = new OptionPage { Name = "addins", Text = "Add-ins" };
        System.Windows.Forms.ListView list = new System.Windows.Forms.ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        list.Columns.Add("Add-in", 160);
        list.Columns.Add("Version", 80);
        list.Columns.Add("Commands", 200);

        foreach (System.Reflection.Assembly assembly in PluginManager.Assemblies)
        {
          // The "&" of mnemonics is removed from command texts.
          list.Items.Add(new ListViewItem(new[] { assembly.GetName().Name, assembly.GetName().Version.ToString(), string.Join(", ", ServiceManager.Current.CommandManager.Commands.Where(c => c.GetType().Assembly == assembly).Select(c => c.Text.Replace("&", string.Empty))) }));
        }

        page.Controls.Add(list);
        page.Controls.Add(new Label { Dock = DockStyle.Top, Height = 20, Text = "Add-ins are loaded from the \"" + WebCopy.ApplicationServices.Resources.StringConstants.AddInsPath + "\" folder beside the program." });

        return page;
      }
    }

    /// <summary>One page a group of the current project's settings, editing a copy until the dialog is accepted.</summary>
    public static OptionPageCollection CreatePropertiesTree()
    {
      WebCopyProject project = (WebCopyProject)ServiceManager.Current.GetService<WebCrawlerProject>();
      // All pages edit one shared copy; the project only changes when a page saves.
      WebCopyProject copy = project.Clone();
      OptionPageCollection pages = new OptionPageCollection();

      // Pages appear in this order.
      foreach (string category in new[] { CopyPage, CrawlingPage, AdditionalHostsPage, RulesPage, FormsPage, ProxyPage, UserAgentPage, HeadersPage, AdditionalUrisPage })
      {
        pages.Add(new ProjectPropertyPage(category, project, copy));
      }

      return pages;
    }
  }

  /// <summary>A property grid over a copy of the project, showing one category; saving copies that category back.</summary>
  public class ProjectPropertyPage : OptionPage
  {
    private readonly WebCopyProject _copy;

    private readonly WebCopyProject _project;

    public ProjectPropertyPage(string category, WebCopyProject project, WebCopyProject copy)
    {
      _project = project;
      _copy = copy;
      this.Name = category;
      this.Text = category;
      PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Alphabetical };

      // Mono keeps a filter set only after the default one has been read.
      _ = grid.BrowsableAttributes;
      // Only properties of this page's category are shown.
      grid.BrowsableAttributes = new AttributeCollection(new CategoryAttribute(category));
      grid.SelectedObject = copy;
      this.Controls.Add(grid);
    }

    public override void Save()
    {
      // Only writable properties of this page's category are copied, so each page saves just its
      // own part.
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(_copy, new Attribute[] { new CategoryAttribute(this.Name) }).Cast<PropertyDescriptor>().Where(p => !p.IsReadOnly))
      {
        property.SetValue(_project, property.GetValue(_copy));
      }
    }
  }
}

namespace Cyotek.Web.Crawler.Ui.Settings
{
  /// <summary>The settings of the site map, for the appearance page.</summary>
  public class SitemapTreeviewSettings : UiSettingGroup
  {
    public SitemapTreeviewSettings()
      : base("sitemap", "Site Map")
    {
      WebCopyAppSettings settings = (WebCopyAppSettings)ServiceManager.Current.Settings;

      this.Settings.Add(new BooleanUiSetting { Name = nameof(settings.ShowFolderPaths), Text = "Show the folder of each page", Value = settings.ShowFolderPaths });
      this.Settings.Add(new BooleanUiSetting { Name = nameof(settings.ShowPageNames), Text = "Show page names", Value = settings.ShowPageNames });
      this.Settings.Add(new BooleanUiSetting { Name = nameof(settings.ShowPageTitles), Text = "Show page titles", Value = settings.ShowPageTitles });
      this.Settings.Add(new BooleanUiSetting { Name = nameof(settings.ShowPageUris), Text = "Show page addresses", Value = settings.ShowPageUris });
      this.Settings.Add(new BooleanUiSetting { Name = nameof(settings.UseShellIcons), Text = "Use the system's file icons", Value = settings.UseShellIcons });
      // A folder shows from 1 to 100000 items.
      this.Settings.Add(new IntegerUiSetting { Name = nameof(settings.MaximumChildren), Text = "Most items shown in a folder", Value = settings.MaximumChildren, Minimum = 1, Maximum = 100000 });
    }
  }
}
