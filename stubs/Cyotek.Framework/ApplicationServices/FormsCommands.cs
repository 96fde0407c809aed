// Stand-in for the maker's WinForms commands: clipboard, options, add-ins, views, status bar,
// themes and the about box.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  /// <summary>Base of the clipboard commands, which act on the focused text box or combo box.</summary>
  public abstract class EditCommand : Command
  {
    protected override bool EnabledWhenBusy => true;

    protected static Control GetFocusedControl()
    {
      Control control = Application == null ? null : CommandBindings.GetActiveControl(Application);

      return control is TextBoxBase || control is ComboBox ? control : null;
    }

    protected override bool CanExecute() => GetFocusedControl() != null;

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Control control = GetFocusedControl();

      if (control is TextBoxBase textBox)
      {
        this.Execute(textBox);
      }
      else if (control is ComboBox comboBox)
      {
        this.Execute(comboBox);
      }
    }

    protected abstract void Execute(TextBoxBase textBox);

    protected abstract void Execute(ComboBox comboBox);
  }

  [AutoLoad]
  public class EditCutCommand : EditCommand
  {
    public EditCutCommand()
    {
      this.Text = "Cu&t";
      this.ShortcutKeys = Keys.Control | Keys.X;
    }

    protected override void Execute(TextBoxBase textBox) => textBox.Cut();

    protected override void Execute(ComboBox comboBox)
    {
      if (comboBox.SelectionLength != 0)
      {
        Clipboard.SetText(comboBox.SelectedText);
        comboBox.SelectedText = string.Empty;
      }
    }
  }

  [AutoLoad]
  public class EditCopyCommand : EditCommand
  {
    public EditCopyCommand()
    {
      this.Text = "&Copy";
      this.ShortcutKeys = Keys.Control | Keys.C;
    }

    protected override void Execute(TextBoxBase textBox) => textBox.Copy();

    protected override void Execute(ComboBox comboBox)
    {
      if (comboBox.SelectionLength != 0)
      {
        Clipboard.SetText(comboBox.SelectedText);
      }
    }
  }

  [AutoLoad]
  public class EditPasteCommand : EditCommand
  {
    public EditPasteCommand()
    {
      this.Text = "&Paste";
      this.ShortcutKeys = Keys.Control | Keys.V;
    }

    protected override void Execute(TextBoxBase textBox) => textBox.Paste();

    protected override void Execute(ComboBox comboBox) => comboBox.SelectedText = Clipboard.GetText();
  }

  [AutoLoad]
  public class ToolsOptionsCommand : Command
  {
    public ToolsOptionsCommand()
    {
      this.Text = "&Options...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter) => Application.ShowOptionsDialog(LocalizedText.ky(15536), null);
  }

  [AutoLoad]
  public class AddinManagerCommand : Command
  {
    public AddinManagerCommand()
    {
      this.Text = "&Add-ins...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter) => Application.ShowOptionsDialog(LocalizedText.ky(15963), null);
  }

  [AutoLoad]
  public class StatusBarToggleCommand : Command
  {
    public StatusBarToggleCommand()
    {
      this.Text = "&Status Bar";
    }

    public override bool Checked => Application?.Settings.ShowStatusBar ?? false;

    protected override bool EnabledWhenBusy => true;

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Application.Settings.ShowStatusBar = !Application.Settings.ShowStatusBar;
      Application.ReloadSettings();
    }
  }

  /// <summary>Chooses the renderer of the menus and tool bars, kept in the settings.</summary>
  [AutoLoad]
  public class ThemeCommand : Command, IDropDownCommand
  {
    public ThemeCommand()
    {
      this.Text = "&Theme";
    }

    public static ToolStripRenderer CreateRenderer(string name) => name == "System" ? (ToolStripRenderer)new ToolStripSystemRenderer() : new ToolStripProfessionalRenderer();

    public IEnumerable<ToolStripItem> CreateDropDownItems()
    {
      return new[] { "Professional", "System" }.Select(name => (ToolStripItem)new ToolStripMenuItem(name, null, (sender, e) => this.Execute(CommandSource.Menu, name)) { Checked = ToolStripManager.Renderer.GetType() == CreateRenderer(name).GetType() });
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      if (parameter is string name)
      {
        Application.Settings.Theme = name;
        ToolStripManager.Renderer = CreateRenderer(name);
      }
    }
  }

  /// <summary>Lists the views of the main window's tabbed view host; choosing one shows it.</summary>
  [AutoLoad]
  public class ViewListCommand : Command, IDropDownCommand
  {
    public ViewListCommand()
    {
      this.Text = "&Views";
    }

    /// <summary>The menu the command's item stands in.</summary>
    public IMenu Menu { get; set; }

    protected override bool EnabledWhenBusy => true;

    public IEnumerable<ToolStripItem> CreateDropDownItems()
    {
      TabbedViewHost host = Application.GetControls<TabbedViewHost>().FirstOrDefault();

      return host == null ? Enumerable.Empty<ToolStripItem>() : host.TabPages.Cast<TabPage>().Select(page => (ToolStripItem)new ToolStripMenuItem(page.Text, null, (sender, e) => this.Execute(CommandSource.Menu, page)) { Checked = host.SelectedTab == page });
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      if (parameter is TabPage page && page.Parent is TabControl host)
      {
        host.SelectedTab = page;
      }
    }
  }

  /// <summary>Shows the product's name and version.</summary>
  public class AboutCommand : Command
  {
    public AboutCommand()
    {
      this.Text = "&About...";
    }

    protected override bool EnabledWhenBusy => true;

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      Assembly assembly = Assembly.GetEntryAssembly();

      MessageWindow.Show(AssemblyHelpers.GetProductName() + " " + (AssemblyHelpers.GetProductVersion(assembly) ?? AssemblyHelpers.GetFileVersion(assembly)), MessageBoxIcon.Information);
    }
  }
}
