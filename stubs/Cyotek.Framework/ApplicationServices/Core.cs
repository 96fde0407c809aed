// Stand-in for the maker's application-services library: the service locator, application start-up,
// settings and the session counters.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Cyotek.Analytics.Client;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;

namespace Cyotek.ApplicationServices
{
  public enum StartupMode
  {
    StartPage,
    Maximised
  }

  public enum ViewerType
  {
    TabbedView
  }

  public enum OpenFileResult
  {
    OK,
    Cancelled
  }

  public interface IDirty
  {
    bool IsDirty { get; set; }
  }

  /// <summary>Marks a control that is a report view hosted in a tab.</summary>
  public interface IViewerInterface
  {
  }

  public interface IApplication
  {
    IMenuCollection ContextMenus { get; }

    IMenu MainMenu { get; }

    string ProductName { get; }

    AppSettings Settings { get; }

    IToolbar StatusBar { get; }

    IToolbarCollection Toolbars { get; }
  }

  /// <summary>One page of an options dialog; <see cref="Save"/> runs when the dialog is accepted.</summary>
  public class OptionPage : UserControl
  {
    public override string ToString() => this.Text;

    public virtual void Save()
    {
    }
  }

  public class OptionPageCollection : Collection<OptionPage>
  {
  }

  public class OptionDialogInitializationEventArgs : EventArgs
  {
    public OptionDialogInitializationEventArgs(string name)
    {
      this.Name = name;
    }

    public OptionPageCollection Categories { get; set; } = new OptionPageCollection();

    public string Name { get; }
  }

  /// <summary>The application's services by type.</summary>
  public sealed class ServiceManager
  {
    private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

    public static ServiceManager Current { get; } = new ServiceManager();

    public IApplication Application => this.GetService<IApplication>();

    public ICommandManager CommandManager => this.GetService<ICommandManager>();

    public AppSettings Settings => this.GetService<AppSettings>();

    public void AddService<T>(T service) => this.AddService(typeof(T), service);

    public void AddService(Type type, object service)
    {
      lock (_services)
      {
        _services[type] = service;
      }
    }

    /// <summary>Returns the control of the main window with the given name, or <c>null</c>.</summary>
    public Control FindControl(string name) => (this.Application as Control)?.Controls.Find(name, true).FirstOrDefault();

    public T GetService<T>()
    {
      lock (_services)
      {
        return _services.TryGetValue(typeof(T), out object service) ? (T)service : default(T);
      }
    }
  }

  public static class ServicesApplication
  {
    /// <summary>Registers the settings and the command manager.</summary>
    public static void Initialize(StartupMode mode, AppSettings settings)
    {
      ServiceManager services = ServiceManager.Current;

      if (!FormsSetup.IsInitialized())
      {
        FormsSetup.Initialize();
      }

      services.AddService(settings);
      services.AddService(settings.GetType(), settings);
      services.AddService<ICommandManager>(new CommandManager());
      services.AddService(mode);
      ToolStripManager.Renderer = ThemeCommand.CreateRenderer(settings.Theme);
    }

    /// <summary>
    /// Creates the main window and registers it under each of its interfaces, runs the callback that
    /// registers the commands, initializes the window, opens the file the command line's positional
    /// argument names (or a new one), processes the command line and runs the window until it closes.
    /// </summary>
    public static void Initialize(Type mainForm, StartupMode mode, AppSettings settings, Action registerCommands)
    {
      ApplicationForm form = Create(mainForm, mode, settings, registerCommands);

      System.Windows.Forms.Application.Run(form);
      Session.Save();
    }

    /// <summary>Does all that <see cref="Initialize(Type, StartupMode, AppSettings, Action)"/> does except run the window.</summary>
    public static ApplicationForm Create(Type mainForm, StartupMode mode, AppSettings settings, Action registerCommands)
    {
      ApplicationForm form;
      string fileName;
      Type optionsType;

      Initialize(mode, settings);
      ServiceManager.Current.CommandManager.RegisterAssembly(mainForm.Assembly);
      form = (ApplicationForm)Activator.CreateInstance(mainForm);

      foreach (Type type in form.GetType().GetInterfaces().Concat(new[] { typeof(ApplicationForm), form.GetType() }))
      {
        ServiceManager.Current.AddService(type, form);
      }

      registerCommands?.Invoke();
      form.InitializeForm();
      optionsType = mainForm.Assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(CommandLineOptions)));
      fileName = optionsType?.GetProperties().FirstOrDefault(p => (Attribute.GetCustomAttribute(p, typeof(CommandLineArgumentAttribute)) as CommandLineArgumentAttribute)?.Index == 1)?.GetValue(Activator.CreateInstance(optionsType, CommandLineTokenizer.Default)) as string;

      if (!System.IO.File.Exists(fileName) || form.OpenFile(fileName) != OpenFileResult.OK)
      {
        form.NewFile();
      }

      form.ProcessCommandLine();

      return form;
    }
  }

  /// <summary>The application's settings, each kept under its name in the default settings key.</summary>
  public class AppSettings
  {
    public bool PlaySounds { get => this.GetBoolean(nameof(this.PlaySounds), true); set => this[nameof(this.PlaySounds)] = value; }

    public bool ShowStatusBar { get => this.GetBoolean(nameof(this.ShowStatusBar), true); set => this[nameof(this.ShowStatusBar)] = value; }

    /// <summary>The name of the tool strip renderer.</summary>
    public string Theme { get => this.GetString(nameof(this.Theme), null); set => this[nameof(this.Theme)] = value; }

    public object this[string name]
    {
      get => SettingsKey.DefaultSettings?.GetString(name, null);
      set => SettingsKey.DefaultSettings?.SetValue(name, value is Color color ? ColorTranslator.ToHtml(color) : value);
    }

    protected bool GetBoolean(string name, bool defaultValue) => SettingsKey.DefaultSettings?.GetBoolean(name, defaultValue) ?? defaultValue;

    protected Color GetColor(string name, Color defaultValue)
    {
      string value = this.GetString(name, null);

      return string.IsNullOrEmpty(value) ? defaultValue : ColorTranslator.FromHtml(value);
    }

    protected int GetInt32(string name, int defaultValue) => SettingsKey.DefaultSettings?.GetInt32(name, defaultValue) ?? defaultValue;

    protected string GetString(string name, string defaultValue) => SettingsKey.DefaultSettings?.GetString(name, defaultValue) ?? defaultValue;
  }

  /// <summary>Usage counters of this run, kept in the journal (which sends nothing).</summary>
  public static class Session
  {
    private static Journal Journal => Journal.Current ?? InitializeJournal();

    public static void IncrementCounter(string category, string name) => Journal.IncrementCounter(category, name);

    public static void Save() => Journal.SaveSession(true, true, false);

    private static Journal InitializeJournal()
    {
      Journal journal = new DesktopJournal();

      journal.Initialize(AssemblyHelpers.GetCompanyName(System.Reflection.Assembly.GetEntryAssembly()), AssemblyHelpers.GetProductName(), string.Empty);

      return journal;
    }
  }
}
