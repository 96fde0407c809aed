/*
 * Shared types for the application layer: the copy phases, the interface through which commands
 * reach the main window, the actions offered after a copy, the program's settings with their
 * defaults, and string constants for menus, project files and resources. Each setting is read
 * through an AppSettings getter that takes a key and a default, so a key that was never stored
 * yields the default written here.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using Cyotek.ApplicationServices;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.ApplicationServices
{
  public enum CopyPhase
  {
    None,
    Analyze,
    Copy,
    Release
  }

  /// <summary>The main window as the commands see it.</summary>
  public interface IWebCopyApplication
  {
    ProgressDialog ProgressDialog { get; }

    WebCopyProject Project { get; set; }

    WebsiteCopier WebsiteCopier { get; }

    bool ConfirmCancelAction();

    /// <summary>
    /// Takes a project object rather than a path; the new-project wizard passes one it has just
    /// built in memory.
    /// </summary>
    void OpenFile(WebCopyProject project);
  }

  /// <summary>Something to do with a copied website, offered when the copy completes.</summary>
  public class PostCopyAction
  {
    public Action Action { get; set; }

    public string Description { get; set; }

    public Image Image { get; set; }

    public string Title { get; set; }
  }

  public class PostCopyActionCollection : Collection<PostCopyAction>
  {
  }

  public class CopiedWebsiteEventArgs : EventArgs
  {
    /// <summary>
    /// Created empty with each instance and exposed read-only, so handlers fill this one collection
    /// rather than replacing it.
    /// </summary>
    public PostCopyActionCollection Actions { get; } = new PostCopyActionCollection();
  }

  /// <summary>
  /// The program's settings. The values that the options pages edit are kept under the same
  /// (hidden) names that the pages give them.
  /// </summary>
  public class WebCopyAppSettings : AppSettings
  {
    /// <summary>
    /// The only setting here with a setter. It is stored under its own property name and reads true
    /// until it has been set.
    /// </summary>
    public bool AutoScroll { get => this.GetBoolean(nameof(this.AutoScroll), true); set => this[nameof(this.AutoScroll)] = value; }

    /// <summary>
    /// Null when unset.
    /// </summary>
    public string DefaultAcceptLanguage => this.GetString(LocalizedText.ky(15999), null);

    /// <summary>
    /// When unset, defaults to a "Downloaded Web Sites" folder under the user's Personal folder.
    /// </summary>
    public string DefaultSavePath => this.GetString(LocalizedText.ky(13229), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Downloaded Web Sites"));

    public bool DefaultToSitemapView => this.GetBoolean(LocalizedText.ky(15851), false);

    /// <summary>In kilobytes.</summary>
    public int HttpBufferSize => this.GetInt32(LocalizedText.ky(13838), 64);

    public int MaximumChildren => this.GetInt32(nameof(this.MaximumChildren), 1000);

    /// <summary>In kilobytes.</summary>
    public int MemoryBufferSize => this.GetInt32(LocalizedText.ky(14079), 64);

    /// <summary>
    /// The defaults are Firebrick for missing items and SeaGreen for new ones.
    /// </summary>
    public Color MissingItemColor => this.GetColor(nameof(this.MissingItemColor), Color.Firebrick);

    public Color NewItemColor => this.GetColor(nameof(this.NewItemColor), Color.SeaGreen);

    /// <summary>
    /// Of the four display toggles, page names and page titles are on by default; folder paths and
    /// page URIs are off.
    /// </summary>
    public bool ShowFolderPaths => this.GetBoolean(nameof(this.ShowFolderPaths), false);

    public bool ShowPageNames => this.GetBoolean(nameof(this.ShowPageNames), true);

    public bool ShowPageTitles => this.GetBoolean(nameof(this.ShowPageTitles), true);

    public bool ShowPageUris => this.GetBoolean(nameof(this.ShowPageUris), false);

    public bool UseShellIcons => this.GetBoolean(nameof(this.UseShellIcons), false);
  }
}

namespace Cyotek.WebCopy.ApplicationServices.Resources
{
  public static class StringConstants
  {
    /// <summary>The folder of the add-ins, beside the program.</summary>
    public const string AddInsPath = "addins";

    public const string OpenFileKey = "OpenFileFolder";

    public const string SaveFileKey = "SaveFileFolder";
  }

  public static class WebCopyStrings
  {
    public const string EditMenu = "&Edit";

    /// <summary>
    /// The project file extension, the same pattern the first entry of Filter uses.
    /// </summary>
    public const string Extension = ".cwp";

    public const string FileMenu = "&File";

    /// <summary>
    /// Alternating description and pattern separated by '|', the format that file dialogs' Filter
    /// property expects.
    /// </summary>
    public const string Filter = "Website copy projects (*.cwp)|*.cwp|All files (*.*)|*.*";

    public const string NewSubMenu = "&New";

    public const string ReportsMenu = "&Reports";

    public const string TasksMenu = "&Tasks";

    public const string ToolsMenu = "T&ools";

    public const string ViewSubMenu = "&Toolbars";

    public const string ViewsMenu = "&View";
  }
}

namespace Cyotek.Web.Crawler.Resources
{
  public static class Constants
  {
    /// <summary>The name of the site map tree, as the main window names it.</summary>
    public static readonly string ControlProjectExplorer = LocalizedText.ky(10023);

    public const string File = "%File";

    public const string Open_With = "The folder the program runs from";

    public const string Tools = "%Tools";

    public const string WebCopy = "The address of the website";
  }
}
