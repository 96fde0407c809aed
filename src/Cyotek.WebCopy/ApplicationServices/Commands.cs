/*
 * Menu and toolbar commands for the main window: start a copy or scan, edit the project's address
 * and save folder, open that folder, toggle auto scroll, open the project's option pages, and run
 * a wizard that builds a new project. Every command reaches the window through WebCopyApplication,
 * which is looked up from the service manager on each use. The copy and scan commands go through
 * RunCopier. RunCopier checks the project first and then hands the copier to a new background
 * thread, so the window's thread is never blocked by a crawl and the thread does not hold the
 * process open on exit.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Ui;
using Cyotek.Web.Crawler.Ui.Commands;

namespace Cyotek.WebCopy.ApplicationServices.Commands
{
  /// <summary>Base of the commands that work on the main window's project and copier.</summary>
  public abstract class WebCopyCommand : Command
  {
    /// <summary>
    /// Looked up on each access rather than cached, so it always gives whatever service is
    /// registered at that moment.
    /// </summary>
    protected static IWebCopyApplication WebCopyApplication => ServiceManager.Current.GetService<IWebCopyApplication>();

    /// <summary>
    /// Null-propagating, so it is null whenever WebCopyApplication is.
    /// </summary>
    protected static WebCopyProject Project => WebCopyApplication?.Project;

    /// <summary>Runs the copier's task off the window's thread, once the project names a website.</summary>
    protected static void RunCopier(bool needsFolder, Action<WebsiteCopier> task)
    {
      // Read on the calling thread before the checks; the lambda below captures this instance
      // rather than reading the property again on the new thread.
      WebsiteCopier copier = WebCopyApplication.WebsiteCopier;

      // The address is checked first, so a project that has neither an address nor a folder gets
      // only the address warning.
      if (!UriHelpers.IsHttpOrHttps(Project.Uri))
      {
        MessageWindow.Show("Enter the http or https address of the website first.", MessageBoxIcon.Warning);
      }
      else if (needsFolder && string.IsNullOrEmpty(Project.SaveFolder))
      {
        // Only the copy passes needsFolder true; the scans skip this check and need just the
        // address.
        MessageWindow.Show("Choose the folder to save the website in first.", MessageBoxIcon.Warning);
      }
      else
      {
        // RunCopier returns at once without waiting; any outcome or exception is left to the task
        // and the copier on the "Crawl" thread.
        new Thread(() => task(copier)) { IsBackground = true, Name = "Crawl" }.Start();
      }
    }
  }

  [AutoLoad]
  public class CopyWebsiteCommand : WebCopyCommand
  {
    public CopyWebsiteCommand()
    {
      this.Text = "&Copy Website";
      this.ShortcutKeys = Keys.F5;
    }

    /// <summary>
    /// Passes true, so both an http(s) address and a save folder are required before CopyWebsite
    /// runs.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => RunCopier(true, copier => copier.CopyWebsite());
  }

  [AutoLoad]
  public class AnalyzeWebsiteCommand : WebCopyCommand
  {
    public AnalyzeWebsiteCommand()
    {
      this.Text = "&Scan Website";
      this.ShortcutKeys = Keys.Shift | Keys.F5;
    }

    /// <summary>
    /// Passes false: a scan is started with only a valid address.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => RunCopier(false, copier => copier.Analyze());
  }

  /// <summary>A scan that requests the site's pages only, not the resources they use.</summary>
  [AutoLoad]
  public class QuickAnalyzeWebsiteCommand : WebCopyCommand
  {
    public QuickAnalyzeWebsiteCommand()
    {
      this.Text = "&Quick Scan";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      RunCopier(false, copier =>
      {
        // Set on the crawl thread just before Analyze. It is reset in finally so that a later scan
        // or copy using the same copier does not inherit it, even if Analyze throws.
        copier.SkipResources = true;

        try
        {
          copier.Analyze();
        }
        finally
        {
          copier.SkipResources = false;
        }
      });
    }
  }

  /// <summary>The project's address, edited in the address box.</summary>
  [AutoLoad]
  public class SettingsUriCommand : WebCopyCommand, ITextCommand
  {
    public SettingsUriCommand()
    {
      this.Text = "The address of the website";
    }

    /// <summary>
    /// Goes straight to the current project; with no project the getter returns null and the setter
    /// does nothing.
    /// </summary>
    public string Value
    {
      get => Project?.Uri;
      set
      {
        if (Project != null)
        {
          Project.Uri = value;
        }
      }
    }

    /// <summary>
    /// A parameter that is not a string becomes null, and that null is written to the project as
    /// its address.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => this.Value = parameter as string;
  }

  /// <summary>The project's save folder, edited in the folder box.</summary>
  [AutoLoad]
  public class SettingsSaveFolderCommand : WebCopyCommand, ITextCommand
  {
    public SettingsSaveFolderCommand()
    {
      this.Text = "The folder the website is saved in";
    }

    public string Value
    {
      get => Project?.SaveFolder;
      set
      {
        if (Project != null)
        {
          Project.SaveFolder = value;
        }
      }
    }

    /// <summary>
    /// As with the address, a non-string parameter is written as a null folder.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => this.Value = parameter as string;
  }

  [AutoLoad]
  public class BrowseSaveFolderCommand : WebCopyCommand
  {
    public BrowseSaveFolderCommand()
    {
      this.Text = "&Browse for the save folder...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      // The dialog opens at the project's current save folder.
      using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = Project.SaveFolder })
      {
        // The folder changes only when the user confirms with OK; cancelling leaves it as it was.
        if (dialog.ShowDialog(Application) == DialogResult.OK)
        {
          Project.SaveFolder = dialog.SelectedPath;
        }
      }
    }
  }

  [AutoLoad]
  public class OpenSaveFolderCommand : WebCopyCommand
  {
    public OpenSaveFolderCommand()
    {
      this.Text = "&Open the save folder";
    }

    protected override bool EnabledWhenBusy => true;

    /// <summary>
    /// Directory.Exists is false for a null path, so a missing project, an unset folder or a folder
    /// not yet on disk all disable the command.
    /// </summary>
    protected override bool CanExecute() => Directory.Exists(Project?.SaveFolder);

    /// <summary>
    /// Prefers the project's base folder when that exists on disk, and falls back to the save
    /// folder that CanExecute has already checked.
    /// </summary>
    protected override void ExecuteCore(CommandSource source, object parameter) => WindowsExplorer.OpenFolderInExplorer(Directory.Exists(Project.GetBaseFolder()) ? Project.GetBaseFolder() : Project.SaveFolder);
  }

  [AutoLoad]
  public class AutoScrollToggleCommand : WebCopyCommand
  {
    public AutoScrollToggleCommand()
    {
      this.Text = "&Auto Scroll";
    }

    /// <summary>
    /// False when the settings are absent or of another type; otherwise the stored value, which
    /// defaults to true.
    /// </summary>
    public override bool Checked => (ServiceManager.Current.Settings as WebCopyAppSettings)?.AutoScroll ?? false;

    protected override bool EnabledWhenBusy => true;

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      ((WebCopyAppSettings)ServiceManager.Current.Settings).AutoScroll = !this.Checked;
      // Called after the value is flipped, so the reload sees the new setting.
      Application.ReloadSettings();
    }
  }

  [AutoLoad]
  public class ProjectPropertiesCommand : ProjectPageCommand
  {
    /// <summary>
    /// Passes no page, unlike the other project-page commands, which each name an option page.
    /// </summary>
    public ProjectPropertiesCommand()
      : base("Project &Properties...", null)
    {
      this.ShortcutKeys = Keys.F7;
    }
  }

  [AutoLoad]
  public class CopySettingsEditorCommand : ProjectPageCommand
  {
    public CopySettingsEditorCommand()
      : base("&Copy Settings...", WebCrawlerOptionPages.CopyPage)
    {
    }
  }

  [AutoLoad]
  public class AdditionalHostsEditorCommand : ProjectPageCommand
  {
    public AdditionalHostsEditorCommand()
      : base("Additional &Hosts...", WebCrawlerOptionPages.AdditionalHostsPage)
    {
    }
  }

  [AutoLoad]
  public class InclusionExclusionSettingsEditorCommand : ProjectPageCommand
  {
    public InclusionExclusionSettingsEditorCommand()
      : base("&Inclusion and Exclusion...", WebCrawlerOptionPages.CrawlingPage)
    {
    }
  }

  [AutoLoad]
  public class ProxySettingsCommand : ProjectPageCommand
  {
    public ProxySettingsCommand()
      : base("Pro&xy...", WebCrawlerOptionPages.ProxyPage)
    {
    }
  }

  [AutoLoad]
  public class UserAgentEditorCommand : ProjectPageCommand
  {
    public UserAgentEditorCommand()
      : base("&User Agent...", WebCrawlerOptionPages.UserAgentPage)
    {
    }
  }
}

namespace Cyotek.WebCopy.Wizards.Commands
{
  /// <summary>Asks for a website's address and the folder to save it in, then opens a new project for them.</summary>
  [AutoLoad]
  public class NewProjectWizardCommand : Cyotek.WebCopy.ApplicationServices.Commands.WebCopyCommand
  {
    public NewProjectWizardCommand()
    {
      this.Text = "New Project &Wizard...";
      this.ShortcutKeys = Keys.Control | Keys.Shift | Keys.N;
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      using (Cyotek.Web.Crawler.Ui.InputDialog dialog = new Cyotek.Web.Crawler.Ui.InputDialog("New Project"))
      {
        dialog.AddText("Enter the address of the website to copy, and the folder to save it in.");
        // Field 0, read back below as dialog[0]; prefilled with the scheme only.
        dialog.AddField("&Address:", "http://");
        // Field 1, read back as dialog[1]; prefilled with the default save path from the settings.
        dialog.AddField("&Folder:", ((Cyotek.WebCopy.ApplicationServices.WebCopyAppSettings)ServiceManager.Current.Settings).DefaultSavePath);
        dialog.AddButton("Cancel", DialogResult.Cancel);
        dialog.AddButton("&Finish", DialogResult.OK);

        // A project is opened only on Finish and only when SafeCreateHttpUri yields a Uri from the
        // address; otherwise the wizard closes with no effect.
        if (dialog.ShowDialog(Application) == DialogResult.OK && UriHelpers.SafeCreateHttpUri(dialog[0]) is Uri uri)
        {
          // The address is stored in its AbsoluteUri form, and the folder is stored exactly as
          // typed.
          WebCopyApplication.OpenFile(new WebCopyProject { Uri = uri.AbsoluteUri, SaveFolder = dialog[1] });
        }
      }
    }
  }
}
