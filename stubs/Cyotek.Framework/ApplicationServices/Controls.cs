// Stand-in for the maker's command-bound controls.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;

namespace Cyotek.ApplicationServices.Windows.Forms
{
  public static class FormsSetup
  {
    private static bool _initialized;

    public static void Initialize()
    {
      System.Windows.Forms.Application.EnableVisualStyles();
      System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
      _initialized = true;
    }

    public static bool IsInitialized() => _initialized;
  }

  public static class ImageListExtensions
  {
    /// <summary>Adds the image of each registered command, keyed by the command's name.</summary>
    public static void FillImageList(this ImageList imageList)
    {
      foreach (ICommand command in ServiceManager.Current.CommandManager.Commands.Where(c => c.Image != null && !imageList.Images.ContainsKey(c.Name)))
      {
        imageList.Images.Add(command.Name, command.Image);
      }
    }
  }

  public class CommandToolStripContainer : ToolStripContainer
  {
  }

  /// <summary>A tab control that hosts the window's views.</summary>
  public class TabbedViewHost : TabControl
  {
    public ViewerType ViewType { get; set; }

    /// <summary>Shows the view in a new tab (or the tab that already holds a view of that name) and selects it.</summary>
    public TabPage AddView(string name, string text, Control view)
    {
      TabPage page = this.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == name);

      if (page == null)
      {
        page = new TabPage(text) { Name = name };
        this.TabPages.Add(page);
      }

      page.Controls.Clear();
      view.Dock = DockStyle.Fill;
      page.Controls.Add(view);
      this.SelectedTab = page;

      return page;
    }
  }

  public class CommandButton : Button
  {
    public bool ShowCommandText { get; set; } = true;

    public void Attach(ICommand command, ToolTip toolTip) => this.Attach(command, toolTip, null);

    public void Attach(ICommand command, ToolTip toolTip, string text)
    {
      this.Text = text ?? (this.ShowCommandText ? command.Text : (command.Image == null ? "\u2026" : string.Empty));
      this.Image = command.Image ?? this.Image;
      toolTip.SetToolTip(this, command.Text.Replace("&", string.Empty));
      this.Click += (sender, e) => command.Execute(CommandSource.Button);
      CommandBindings.Add(this, () => this.Enabled = command.Enabled);
    }
  }

  /// <summary>Binds a text box's text to a text command both ways: what the user types goes to the command, a changed value comes back.</summary>
  internal static class TextCommandBinding
  {
    public static void Attach(Control control, ITextCommand command, ToolTip toolTip, bool delayed)
    {
      Timer timer = new Timer { Interval = 500 };
      bool edited = false;
      Action update = () =>
      {
        timer.Stop();

        if (edited)
        {
          edited = false;
          command.Value = control.Text;
        }
      };

      toolTip.SetToolTip(control, command.Text.Replace("&", string.Empty));
      timer.Tick += (sender, e) => update();
      control.Leave += (sender, e) => update();
      control.TextChanged += (sender, e) =>
      {
        if (control.Focused || CommandBindings.GetActiveControl(control.FindForm()) == control)
        {
          edited = true;
          timer.Stop();
          timer.Start();

          if (!delayed)
          {
            update();
          }
        }
      };
      CommandBindings.Add(control, () =>
      {
        control.Enabled = command.Enabled;

        if (!edited && control.Text != (command.Value ?? string.Empty))
        {
          control.Text = command.Value ?? string.Empty;
          edited = false;
        }
      });
    }
  }

  public class CommandTextBox : TextBox
  {
    /// <summary>The hint shown while the box is empty.</summary>
    public string CueText { get; set; }

    public void Attach(ITextCommand command, ToolTip toolTip) => TextCommandBinding.Attach(this, command, toolTip, false);
  }

  public class CommandComboBox : ComboBox
  {
    public bool DelayUpdates { get; set; }

    public bool UseDelayedUpdate { get; set; }

    public void Attach(ITextCommand command, ToolTip toolTip) => TextCommandBinding.Attach(this, command, toolTip, this.DelayUpdates || this.UseDelayedUpdate);
  }

  /// <summary>Keeps a combo box's list as a most-recently-used list, adding its text when the box is left.</summary>
  public sealed class ComboBoxMru : IDisposable
  {
    private readonly ComboBox _comboBox;

    private readonly MostRecentlyUsed _mru;

    public ComboBoxMru(string name, ComboBox comboBox)
    {
      _comboBox = comboBox;
      _mru = new MostRecentlyUsed(name);
      comboBox.Validated += this.ComboBox_Validated;
      this.Fill();
    }

    public void Dispose() => _comboBox.Validated -= this.ComboBox_Validated;

    private void ComboBox_Validated(object sender, EventArgs e)
    {
      if (!string.IsNullOrWhiteSpace(_comboBox.Text))
      {
        string text = _comboBox.Text;

        _mru.Add(text);
        this.Fill();
        _comboBox.Text = text;
      }
    }

    private void Fill()
    {
      _comboBox.Items.Clear();
      _comboBox.Items.AddRange(_mru.Cast<object>().ToArray());
    }
  }
}
