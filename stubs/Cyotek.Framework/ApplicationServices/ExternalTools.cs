// Stand-in for the maker's external tools: programs run from the Tools menu with variables in their
// arguments, kept in the settings and edited in a dialog.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.ApplicationServices
{
  public class ExternalTool
  {
    public string Arguments { get; set; }

    public string Command { get; set; }

    public string InitialDirectory { get; set; }

    public string Title { get; set; }

    public override string ToString() => this.Title;
  }

  public class ExternalToolsCollection : Collection<ExternalTool>
  {
    private const string SettingsName = "ExternalTools";

    /// <summary>The variables offered when a tool's arguments are edited, with their descriptions.</summary>
    public IDictionary<string, string> ArgumentVariables { get; set; } = new Dictionary<string, string>();

    /// <summary>Replaces the variables of a tool's command, arguments and folder; the default variables when not set.</summary>
    public Func<string, string> ProcessCommandLineFunction { get; set; }

    /// <summary>Adds the variables of the current file: $(FilePath), $(FileName) and $(FileDirectory).</summary>
    public static void AddDefaultVariables(IDictionary<string, string> variables)
    {
      string fileName = ServiceManager.Current.GetService<ApplicationForm>()?.FileName ?? string.Empty;

      variables.Add("$(FilePath)", fileName);
      variables.Add("$(FileName)", Path.GetFileName(fileName));
      variables.Add("$(FileDirectory)", fileName.Length == 0 ? string.Empty : Path.GetDirectoryName(fileName));
    }

    public static string ReplaceFields(IDictionary<string, string> variables, string input)
    {
      return variables.Aggregate(input ?? string.Empty, (text, variable) => text.Replace(variable.Key, variable.Value ?? string.Empty));
    }

    /// <summary>Reads the tools kept in the settings; false when none are kept.</summary>
    public bool Load()
    {
      string value = SettingsKey.DefaultSettings?.GetString(SettingsName, null);

      if (value != null)
      {
        this.Clear();

        foreach (string[] fields in value.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split('\t')).Where(f => f.Length == 4))
        {
          this.Add(new ExternalTool { Title = fields[0], Command = fields[1], Arguments = fields[2], InitialDirectory = fields[3] });
        }
      }

      return value != null;
    }

    public Process Run(ExternalTool tool)
    {
      Func<string, string> process = this.ProcessCommandLineFunction ?? (text =>
      {
        Dictionary<string, string> variables = new Dictionary<string, string>();

        AddDefaultVariables(variables);

        return ReplaceFields(variables, text);
      });

      return Process.Start(new ProcessStartInfo(process(tool.Command), process(tool.Arguments)) { UseShellExecute = false, WorkingDirectory = process(tool.InitialDirectory) });
    }

    public void Save() => SettingsKey.DefaultSettings?.SetString(SettingsName, string.Join("\n", this.Select(t => string.Join("\t", t.Title, t.Command, t.Arguments, t.InitialDirectory))));
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms
{
  /// <summary>Edits the external tools; the arguments offer the collection's variables.</summary>
  public class ExternalToolsDialog : Form
  {
    private readonly ListBox _list = new ListBox { Dock = DockStyle.Left, Width = 180, IntegralHeight = false };

    private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

    private readonly List<ExternalTool> _tools;

    public ExternalToolsDialog(ExternalToolsCollection tools)
    {
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
      Button variables = new Button { Text = "Variables", AutoSize = true };
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };

      _tools = tools.Select(t => new ExternalTool { Title = t.Title, Command = t.Command, Arguments = t.Arguments, InitialDirectory = t.InitialDirectory }).ToList();
      this.Text = "External Tools";
      this.Size = new Size(640, 400);
      this.StartPosition = FormStartPosition.CenterParent;
      this.AcceptButton = ok;
      buttons.Controls.AddRange(new Control[] { new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, ok, this.CreateButton("Remove", this.RemoveTool), this.CreateButton("Add", this.AddTool), variables });
      variables.Click += (sender, e) => this.ShowVariables(tools.ArgumentVariables, variables);
      this.Controls.AddRange(new Control[] { _grid, _list, buttons });
      _list.SelectedIndexChanged += (sender, e) => _grid.SelectedObject = _list.SelectedItem;
      _grid.PropertyValueChanged += (sender, e) => this.RefreshList();
      this.RefreshList();
      this.Result = tools;
    }

    private ExternalToolsCollection Result { get; }

    public static void AddDefaultFileItems(IDictionary<string, string> items)
    {
      items.Add("$(FilePath)", "The path of the current file");
      items.Add("$(FileName)", "The name of the current file");
      items.Add("$(FileDirectory)", "The folder of the current file");
    }

    public static void AddDefaultFolderItems(IDictionary<string, string> items)
    {
      items.Add("$(FileDirectory)", "The folder of the current file");
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (this.DialogResult == DialogResult.OK)
      {
        this.Result.Clear();
        _tools.ForEach(this.Result.Add);
        this.Result.Save();
      }

      base.OnFormClosed(e);
    }

    private void AddTool()
    {
      _tools.Add(new ExternalTool { Title = "New tool" });
      this.RefreshList();
      _list.SelectedIndex = _tools.Count - 1;
    }

    private Button CreateButton(string text, Action action)
    {
      Button button = new Button { Text = text };

      button.Click += (sender, e) => action();

      return button;
    }

    private void RefreshList()
    {
      object selected = _list.SelectedItem;

      // a new list each time, as the binding of the same list keeps its position past a removed last row
      _list.DataSource = _tools.ToList();
      _list.SelectedItem = selected;
    }

    private void RemoveTool()
    {
      _tools.Remove(_list.SelectedItem as ExternalTool);
      this.RefreshList();
      _grid.SelectedObject = _list.SelectedItem;
    }

    /// <summary>Offers the variables; choosing one adds it to the selected tool's arguments.</summary>
    private void ShowVariables(IDictionary<string, string> variables, Control owner)
    {
      ContextMenuStrip menu = new ContextMenuStrip();

      foreach (KeyValuePair<string, string> variable in variables)
      {
        menu.Items.Add(variable.Key + "  " + variable.Value, null, (sender, e) =>
        {
          if (_list.SelectedItem is ExternalTool tool)
          {
            tool.Arguments = (tool.Arguments + " " + variable.Key).Trim();
            _grid.Refresh();
          }
        });
      }

      menu.Show(owner, 0, owner.Height);
    }
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  [AutoLoad]
  public class ExternalToolsConfigurationCommand : Command
  {
    public ExternalToolsConfigurationCommand()
    {
      this.Text = "&Configure External Tools...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      using (ExternalToolsDialog dialog = new ExternalToolsDialog(Application.ExternalTools))
      {
        dialog.ShowDialog(Application);
      }
    }
  }
}
