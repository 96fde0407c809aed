// Stand-in for the maker's main-window base class: menus, tool bars, status bar, the document's
// file life cycle (new, open, save, dirty, recent files, drop), settings and the options dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.ApplicationServices.Windows.Forms
{
  public class ApplicationForm : Form, IApplication, IDirty
  {
    private readonly Dictionary<string, Action<string>> _fileDropHandlers = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

    private readonly MenuStrip _menuStrip = new MenuStrip { Name = "mainMenuStrip" };

    private readonly CommandStatusStrip _statusStrip = new CommandStatusStrip { Name = "statusStrip" };

    private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

    private string _fileName;

    private bool _isDirty;

    private ToolStripContainer _toolStripContainer;

    public ApplicationForm()
    {
      this.MainMenuStrip = _menuStrip;
      this.MainMenu = new MenuItems(_menuStrip.Items);
      this.ContextMenus = new ContextMenuCollection();
      this.Toolbars = new ToolbarCollection(this);
      this.ToolTip = new ToolTip();
      this.SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
      this.RecentFiles = new MostRecentlyUsed("RecentFiles");
      this.ExternalTools = new ExternalToolsCollection();
      this.AllowDrop = true;
      _statusStrip.Items.Add(_statusLabel);

      // Mono's tool strip panel does not grow again by itself when a hidden strip is shown.
      _statusStrip.VisibleChanged += (sender, e) => _statusStrip.Parent?.PerformLayout();
    }

    public IApplication Application => this;

    public ICommandManager CommandManager => ServiceManager.Current.CommandManager;

    public IMenuCollection ContextMenus { get; }

    /// <summary>The object the window edits.</summary>
    public object Document { get; set; }

    public ExternalToolsCollection ExternalTools { get; }

    public string FileName
    {
      get => _fileName;
      private set
      {
        _fileName = value;
        this.UpdateTitle();
      }
    }

    /// <summary>True while the window's controls are disabled, e.g. during a long task.</summary>
    public bool IsBusy { get; private set; }

    public bool IsDirty
    {
      get => _isDirty;
      set
      {
        _isDirty = value;
        this.UpdateTitle();
      }
    }

    public IMenu MainMenu { get; }

    public MostRecentlyUsed RecentFiles { get; }

    public AppSettings Settings => ServiceManager.Current.Settings;

    public ImageList SmallImageList { get; }

    public IToolbar StatusBar => _statusStrip;

    public StatusStrip StatusStrip => _statusStrip;

    public string StatusText
    {
      get => _statusLabel.Text;
      set => _statusLabel.Text = value;
    }

    public ToolStripContainer ToolStripContainer
    {
      get => _toolStripContainer;
      set
      {
        _toolStripContainer = value;
        value.TopToolStripPanel.Join(_menuStrip);
        value.BottomToolStripPanel.Join(_statusStrip);
      }
    }

    public IToolbarCollection Toolbars { get; }

    public ToolTip ToolTip { get; }

    public virtual string WelcomeHelpTopic => null;

    public virtual string WelcomeSampleFile => null;

    /// <summary>Keeps the splitter's position in the settings.</summary>
    public void BindSplitter(SplitContainer splitter)
    {
      string key = "Splitter." + splitter.Name;
      int distance = SettingsKey.DefaultSettings?.GetInt32(key, -1) ?? -1;

      if (distance > 0)
      {
        splitter.SplitterDistance = distance;
      }

      splitter.SplitterMoved += (sender, e) => SettingsKey.DefaultSettings?.SetValue(key, splitter.SplitterDistance);
    }

    /// <summary>Returns the window's controls of the given type, nested ones included.</summary>
    public IEnumerable<T> GetControls<T>() => GetControls(this).OfType<T>();

    public bool NewFile()
    {
      bool result = this.NewFileCore();

      if (result)
      {
        this.FileName = null;
        this.IsDirty = false;
        this.OnFileChanged(EventArgs.Empty);
      }

      return result;
    }

    public OpenFileResult OpenFile(string fileName)
    {
      object document = this.Document;
      OpenFileResult result = this.OpenFileCore(fileName);

      if (result == OpenFileResult.OK)
      {
        this.FileName = Path.GetFullPath(fileName);
        this.IsDirty = false;
        this.RecentFiles.Add(this.FileName);
        this.OnFileChanged(EventArgs.Empty);
      }
      else if (this.Document != document)
      {
        // a failed open that put a blank document in place leaves it untitled, as a new file is
        this.FileName = null;
        this.IsDirty = false;
        this.OnFileChanged(EventArgs.Empty);
      }

      return result;
    }

    public void RegisterFileDropHandler(string extension, Action<string> handler) => _fileDropHandlers[extension] = handler;

    public void ReloadSettings() => this.OnSettingsReloaded();

    public bool SaveFile(string fileName)
    {
      bool result = this.SaveFileCore(fileName);

      if (result)
      {
        this.FileName = Path.GetFullPath(fileName);
        this.IsDirty = false;
        this.RecentFiles.Add(this.FileName);
      }

      return result;
    }

    public void SetStatus(string text)
    {
      this.StatusText = text;
      _statusStrip.Refresh();
    }

    /// <summary>
    /// Shows the options dialog of the given name: the pages the window adds while it initializes, or
    /// else the <see cref="UiSettingGroupPageCollection"/> service's pages. Accepting it saves each page.
    /// </summary>
    public DialogResult ShowOptionsDialog(string name, string pageName)
    {
      OptionDialogInitializationEventArgs e = new OptionDialogInitializationEventArgs(name);
      List<OptionPage> pages;
      DialogResult result;

      this.OnOptionDialogInitializing(e);
      pages = e.Categories.Count != 0 ? e.Categories.ToList() : (ServiceManager.Current.GetService<UiSettingGroupPageCollection>() ?? new UiSettingGroupPageCollection()).Select(page => (OptionPage)new UiSettingGroupOptionPage(page)).ToList();

      using (OptionsDialog dialog = new OptionsDialog(pages, pageName) { Text = name })
      {
        result = dialog.ShowDialog(this);

        if (result == DialogResult.OK)
        {
          pages.ForEach(page => page.Save());
          this.ReloadSettings();
        }
      }

      return result;
    }

    internal void AddToolbar(ToolStrip toolbar)
    {
      if (_toolStripContainer != null)
      {
        _toolStripContainer.TopToolStripPanel.Join(toolbar, 1);
      }
      else
      {
        this.Controls.Add(toolbar);
      }
    }

    /// <summary>Raises the window's initialization, sets up its external tools and its start-up size.</summary>
    internal void InitializeForm()
    {
      this.OnFormInitialized(EventArgs.Empty);

      if (!this.ExternalTools.Load())
      {
        this.InitializeDefaultTools(this.ExternalTools);
      }

      this.OnToolsInitialized(this.ExternalTools);
      this.WindowState = ServiceManager.Current.GetService<StartupMode>() == StartupMode.Maximised ? FormWindowState.Maximized : FormWindowState.Normal;
    }

    /// <summary>Asks to save a changed file; false when the user cancels.</summary>
    protected internal virtual bool ConfirmCloseFile()
    {
      bool result = true;

      if (this.IsDirty)
      {
        switch (MessageBox.Show(this, "Save the changes to " + (this.FileName ?? "the new file") + "?", this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            this.CommandManager[typeof(SaveFileCommand)].Execute(CommandSource.System);
            result = !this.IsDirty;
            break;

          case DialogResult.Cancel:
            result = false;
            break;
        }
      }

      return result;
    }

    protected internal virtual void InitializeDefaultTools(ExternalToolsCollection definitions)
    {
    }

    protected internal virtual bool NewFileCore() => true;

    protected virtual void OnFileChanged(EventArgs e) => this.UpdateTitle();

    protected virtual void OnFormInitialized(EventArgs e)
    {
    }

    protected virtual void OnOptionDialogInitializing(OptionDialogInitializationEventArgs e)
    {
    }

    protected virtual void OnSettingsReloaded()
    {
    }

    protected virtual void OnToolsInitialized(ExternalToolsCollection e)
    {
    }

    protected internal virtual OpenFileResult OpenFileCore(string fileName) => OpenFileResult.Cancelled;

    /// <summary>Runs what the command line asks for once the window is initialized; the base asks nothing.</summary>
    protected internal virtual void ProcessCommandLine()
    {
    }

    protected internal virtual bool SaveFileCore(string fileName) => false;

    /// <summary>Enables or disables the window's commands, e.g. while it is busy.</summary>
    protected virtual void SetControlState(bool enabled)
    {
      this.IsBusy = !enabled;
      this.UseWaitCursor = !enabled;
      CommandBindings.Update();
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop(e);

      foreach (string fileName in this.GetDroppedFiles(e))
      {
        _fileDropHandlers[Path.GetExtension(fileName)](fileName);
      }
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
      base.OnDragEnter(e);
      e.Effect = this.GetDroppedFiles(e).Any() ? DragDropEffects.Copy : DragDropEffects.None;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);

      if (!e.Cancel && !this.ConfirmCloseFile())
      {
        e.Cancel = true;
      }
    }

    private static IEnumerable<Control> GetControls(Control parent) => parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(GetControls(child)));

    private IEnumerable<string> GetDroppedFiles(DragEventArgs e) => (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).Where(f => _fileDropHandlers.ContainsKey(Path.GetExtension(f)));

    private void UpdateTitle() => this.Text = (this.FileName == null ? "Untitled" : Path.GetFileName(this.FileName)) + (this.IsDirty ? "*" : string.Empty) + " - " + AssemblyHelpers.GetProductName();
  }

  /// <summary>Shows option pages, one at a time, chosen from a list.</summary>
  public class OptionsDialog : Form
  {
    private readonly ListBox _list = new ListBox { Dock = DockStyle.Left, Width = 160, IntegralHeight = false };

    private readonly Panel _panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };

    public OptionsDialog(IList<OptionPage> pages, string pageName)
    {
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      Panel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };

      this.Size = new Size(620, 480);
      this.StartPosition = FormStartPosition.CenterParent;
      this.AcceptButton = ok;
      this.CancelButton = cancel;
      buttons.Controls.AddRange(new Control[] { cancel, ok });
      this.Controls.AddRange(new Control[] { _panel, _list, buttons });
      _list.DataSource = pages;
      _list.SelectedIndexChanged += (sender, e) => this.ShowPage(_list.SelectedItem as OptionPage);
      _list.SelectedItem = pages.FirstOrDefault(p => p.Text == pageName || p.Name == pageName) ?? pages.FirstOrDefault();
      this.ShowPage(_list.SelectedItem as OptionPage);
    }

    public OptionPage SelectedPage => _list.SelectedItem as OptionPage;

    private void ShowPage(OptionPage page)
    {
      _panel.Controls.Clear();

      if (page != null)
      {
        page.Dock = DockStyle.Fill;
        _panel.Controls.Add(page);
      }
    }
  }
}
