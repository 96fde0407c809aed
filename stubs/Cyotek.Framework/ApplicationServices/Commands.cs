// Stand-in for the maker's command framework: commands found by type or name, bound to menus,
// tool bars and buttons, and the built-in file, edit, view and tool commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.ApplicationServices.Commands
{
  public enum CommandSource
  {
    System,
    Menu,
    Toolbar,
    Button,
    Keyboard
  }

  /// <summary>Marks a command that <see cref="ICommandManager.RegisterAssemblies"/> creates.</summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AutoLoadAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class LocalizableAttribute : Attribute
  {
    public LocalizableAttribute(bool isLocalizable)
    {
      this.IsLocalizable = isLocalizable;
    }

    public bool IsLocalizable { get; }
  }

  public interface ICommand
  {
    bool Checked { get; }

    bool Enabled { get; }

    Image Image { get; }

    string Name { get; }

    Keys ShortcutKeys { get; }

    string Text { get; }

    void Execute(CommandSource source);

    void Execute(CommandSource source, object parameter);

    /// <summary>Runs the command once the message loop is running.</summary>
    Task ExecuteAsync(CommandSource source);
  }

  /// <summary>A command whose value is edited in a text box or combo box.</summary>
  public interface ITextCommand : ICommand
  {
    string Value { get; set; }
  }

  /// <summary>A command whose menu item lists choices.</summary>
  public interface IDropDownCommand : ICommand
  {
    IEnumerable<ToolStripItem> CreateDropDownItems();
  }

  public interface ICommandManager
  {
    ICommand this[Type type] { get; }

    ICommand this[string name] { get; }

    IEnumerable<ICommand> Commands { get; }

    void Add(ICommand command);

    void RegisterAssemblies();

    void RegisterAssembly(Assembly assembly);
  }

  public abstract class Command : ICommand
  {
    protected Command()
    {
      this.Name = this.GetType().Name;
      this.Text = this.Name.EndsWith("Command") ? this.Name.Substring(0, this.Name.Length - 7) : this.Name;
    }

    public virtual bool Checked => false;

    /// <summary>Most commands are disabled while the application is busy.</summary>
    public bool Enabled => (!(Application?.IsBusy ?? false) || this.EnabledWhenBusy) && this.CanExecute();

    public virtual Image Image => ImageResources.GetImage(this.ImageResourceAssembly, this.Name);

    public string Name { get; set; }

    public Keys ShortcutKeys { get; set; }

    public string Text { get; set; }

    protected static ApplicationForm Application => ServiceManager.Current.GetService<ApplicationForm>();

    protected virtual bool EnabledWhenBusy => false;

    protected virtual Assembly ImageResourceAssembly => this.GetType().Assembly;

    public void Execute(CommandSource source) => this.Execute(source, null);

    public void Execute(CommandSource source, object parameter)
    {
      if (this.Enabled)
      {
        this.ExecuteCore(source, parameter);
      }
    }

    public Task ExecuteAsync(CommandSource source)
    {
      TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
      SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();

      context.Post(state =>
      {
        try
        {
          this.Execute(source);
          completion.SetResult(true);
        }
        catch (Exception ex)
        {
          completion.SetException(ex);
        }
      }, null);

      return completion.Task;
    }

    public override string ToString() => this.Name;

    protected virtual bool CanExecute() => true;

    protected abstract void ExecuteCore(CommandSource source, object parameter);
  }

  public class CommandManager : ICommandManager
  {
    private readonly List<Assembly> _assemblies = new List<Assembly>();

    private readonly List<ICommand> _commands = new List<ICommand>();

    public IEnumerable<ICommand> Commands => _commands;

    public ICommand this[Type type] => _commands.FirstOrDefault(c => c.GetType() == type) ?? _commands.FirstOrDefault(type.IsInstanceOfType);

    public ICommand this[string name] => _commands.FirstOrDefault(c => c.Name == name);

    public void Add(ICommand command) => _commands.Add(command);

    /// <summary>Creates each [AutoLoad] command of the registered assemblies, the entry assembly and the add-ins that is not there yet.</summary>
    public void RegisterAssemblies()
    {
      foreach (Type type in _assemblies.Concat(new[] { Assembly.GetEntryAssembly() }).Concat(PluginManager.Assemblies).Where(a => a != null).Distinct().SelectMany(a => a.GetTypes()))
      {
        if (!type.IsAbstract && typeof(ICommand).IsAssignableFrom(type) && type.IsDefined(typeof(AutoLoadAttribute), false) && this[type] == null)
        {
          this.Add((ICommand)Activator.CreateInstance(type, true));
        }
      }
    }

    public void RegisterAssembly(Assembly assembly)
    {
      if (!_assemblies.Contains(assembly))
      {
        _assemblies.Add(assembly);
      }
    }
  }

  internal static class ImageResources
  {
    /// <summary>Returns the image embedded as "name.png" in the assembly, or <c>null</c>.</summary>
    public static Image GetImage(Assembly assembly, string name)
    {
      string resourceName = assembly?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + name + ".png", StringComparison.OrdinalIgnoreCase));

      return resourceName == null ? null : Image.FromStream(assembly.GetManifestResourceStream(resourceName));
    }
  }

  public class NewFileCommand : Command
  {
    public NewFileCommand()
    {
      this.Text = "&New";
      this.ShortcutKeys = Keys.Control | Keys.N;
    }

    protected override void ExecuteCore(CommandSource source, object parameter) => Application.NewFile();
  }

  /// <summary>Base of the commands that ask for a file name, remembering the folder under a settings key.</summary>
  public abstract class FileDialogCommand : Command
  {
    protected FileDialogCommand(string settingsKey, string filter, string extension)
    {
      this.SettingsKey = settingsKey;
      this.Filter = filter;
      this.Extension = extension;
    }

    protected string Extension { get; }

    protected string Filter { get; }

    protected string SettingsKey { get; }

    protected string AskFileName(FileDialog dialog)
    {
      string result = null;

      using (dialog)
      {
        dialog.Filter = this.Filter;
        dialog.DefaultExt = this.Extension;
        dialog.InitialDirectory = Cyotek.SettingsKey.DefaultSettings?.GetString(this.SettingsKey, null);
        dialog.FileName = Application.FileName == null ? null : Path.GetFileName(Application.FileName);

        if (dialog.ShowDialog(Application) == DialogResult.OK)
        {
          result = dialog.FileName;
          Cyotek.SettingsKey.DefaultSettings?.SetString(this.SettingsKey, Path.GetDirectoryName(result));
        }
      }

      return result;
    }
  }

  public class OpenFileCommand : FileDialogCommand
  {
    public OpenFileCommand(string settingsKey, string filter, string extension)
      : base(settingsKey, filter, extension)
    {
      this.Text = "&Open...";
      this.ShortcutKeys = Keys.Control | Keys.O;
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      string fileName = parameter as string ?? this.AskFileName(new OpenFileDialog());

      if (fileName != null)
      {
        Application.OpenFile(fileName);
      }
    }
  }

  public class SaveFileAsCommand : FileDialogCommand
  {
    public SaveFileAsCommand(string settingsKey, string filter, string extension)
      : base(settingsKey, filter, extension)
    {
      this.Text = "Save &As...";
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      string fileName = parameter as string ?? this.AskFileName(new SaveFileDialog());

      if (fileName != null)
      {
        Application.SaveFile(fileName);
      }
    }
  }

  /// <summary>Saves to the current file, or asks for a name when there is none.</summary>
  public class SaveFileCommand : SaveFileAsCommand
  {
    public SaveFileCommand(string settingsKey, string filter, string extension)
      : base(settingsKey, filter, extension)
    {
      this.Text = "&Save";
      this.ShortcutKeys = Keys.Control | Keys.S;
    }

    protected override void ExecuteCore(CommandSource source, object parameter) => base.ExecuteCore(source, parameter ?? Application.FileName);
  }

  [AutoLoad]
  public class ExitCommand : Command
  {
    public ExitCommand()
    {
      this.Text = "E&xit";
    }

    protected override bool EnabledWhenBusy => true;

    protected override void ExecuteCore(CommandSource source, object parameter) => Application.Close();
  }

  /// <summary>The recently used files; choosing one opens it.</summary>
  [AutoLoad]
  public class RecentFilesCommand : Command, IDropDownCommand
  {
    public RecentFilesCommand()
    {
      this.Text = "Recent &Files";
    }

    public IEnumerable<ToolStripItem> CreateDropDownItems()
    {
      return Application.RecentFiles.Select(fileName => (ToolStripItem)new ToolStripMenuItem(fileName, null, (sender, e) => this.Execute(CommandSource.Menu, fileName)));
    }

    protected override void ExecuteCore(CommandSource source, object parameter)
    {
      if (parameter is string fileName)
      {
        Application.OpenFile(fileName);
      }
    }
  }
}
