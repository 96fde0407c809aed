// Stand-in for the maker's menu and tool bar builders: commands become menu items and buttons whose
// state follows the command's.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.ExceptionHandler;

namespace Cyotek.ApplicationServices
{
  public interface IMenu
  {
    IMenu AddMenu(string text);

    ToolStripItem AddMenuItem(ICommand command);

    /// <summary>Adds the given item for the command (or with no command when it is <c>null</c>); the item does its own work.</summary>
    ToolStripItem AddMenuItem(ICommand command, Keys shortcutKeys, ToolStripMenuItem item);

    void AddSeparator();

    ToolStripItem AddToggleMenu(ICommand command);
  }

  public interface IMenuCollection
  {
    /// <summary>Returns a new context menu, which is a <see cref="ContextMenuStrip"/>.</summary>
    IMenu Add(string name);
  }

  public interface IToolbar
  {
    ToolStripItemCollection Buttons { get; }

    ToolStripItem AddButton(ICommand command);

    ToolStripItem AddButton(ICommand command, bool showText);

    ToolStripItem AddLabel(string name, string text, string toolTip, Image image);

    void AddSeparator();

    ToolStripItem AddToggleButton(ICommand command);
  }

  public interface IToolbarCollection
  {
    IToolbar Add(string name);
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms
{
  /// <summary>Keeps the bound menu items, buttons and boxes in step with their commands whenever the application is idle.</summary>
  public static class CommandBindings
  {
    private static readonly List<KeyValuePair<Component, Action>> _updates = new List<KeyValuePair<Component, Action>>();

    private static bool _attached;

    /// <summary>Runs the update now and whenever the application is idle, until the owner is disposed.</summary>
    public static void Add(Component owner, Action update)
    {
      if (!_attached)
      {
        _attached = true;
        System.Windows.Forms.Application.Idle += (sender, e) => Update();
      }

      _updates.Add(new KeyValuePair<Component, Action>(owner, update));
      update();
    }

    public static void Update()
    {
      foreach (KeyValuePair<Component, Action> binding in _updates.ToList())
      {
        if ((binding.Key as Control)?.IsDisposed ?? (binding.Key as ToolStripItem)?.IsDisposed ?? false)
        {
          _updates.Remove(binding);
        }
        else
        {
          binding.Value();
        }
      }
    }

    /// <summary>Returns the innermost active control of a window (or other container).</summary>
    public static Control GetActiveControl(ContainerControl container)
    {
      Control control = container;

      while (control is ContainerControl inner && inner.ActiveControl != null)
      {
        control = inner.ActiveControl;
      }

      return control == container ? null : control;
    }

    /// <summary>Fills the item's drop-down from the source each time it opens.</summary>
    public static void AttachDropDown(ToolStripMenuItem item, Func<IEnumerable<ToolStripItem>> source)
    {
      item.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
      item.DropDownOpening += (sender, e) =>
      {
        ToolStripItem[] items = source().ToArray();

        item.DropDownItems.Clear();
        item.DropDownItems.AddRange(items.Length != 0 ? items : new ToolStripItem[] { new ToolStripMenuItem("(none)") { Enabled = false } });
      };
    }
  }

  internal sealed class MenuItems : IMenu
  {
    private readonly ToolStripItemCollection _items;

    public MenuItems(ToolStripItemCollection items)
    {
      _items = items;
    }

    public IMenu AddMenu(string text)
    {
      ToolStripMenuItem item = new ToolStripMenuItem(text);

      _items.Add(item);

      return new MenuItems(item.DropDownItems);
    }

    public ToolStripItem AddMenuItem(ICommand command) => this.Add(command, command.ShortcutKeys, new ToolStripMenuItem(), true);

    public ToolStripItem AddMenuItem(ICommand command, Keys shortcutKeys, ToolStripMenuItem item) => this.Add(command, shortcutKeys, item, false);

    public void AddSeparator() => _items.Add(new ToolStripSeparator());

    public ToolStripItem AddToggleMenu(ICommand command) => this.AddMenuItem(command);

    private ToolStripItem Add(ICommand command, Keys shortcutKeys, ToolStripMenuItem item, bool click)
    {
      if (command != null)
      {
        item.Name = command.Name;
        item.Text = command.Text;
        item.Image = item.Image ?? command.Image;
        item.ShortcutKeys = shortcutKeys;

        if (command is IDropDownCommand dropDown && item.GetType() == typeof(ToolStripMenuItem))
        {
          CommandBindings.AttachDropDown(item, dropDown.CreateDropDownItems);
        }
        else if (click)
        {
          item.Click += (sender, e) => command.Execute(CommandSource.Menu);
        }

        CommandBindings.Add(item, () =>
        {
          item.Enabled = command.Enabled;
          item.Checked = command.Checked;
        });
      }

      _items.Add(item);

      return item;
    }
  }

  public class CommandContextMenuStrip : ContextMenuStrip, IMenu
  {
    private readonly MenuItems _menu;

    public CommandContextMenuStrip()
    {
      _menu = new MenuItems(this.Items);
    }

    public IMenu AddMenu(string text) => _menu.AddMenu(text);

    public ToolStripItem AddMenuItem(ICommand command) => _menu.AddMenuItem(command);

    public ToolStripItem AddMenuItem(ICommand command, Keys shortcutKeys, ToolStripMenuItem item) => _menu.AddMenuItem(command, shortcutKeys, item);

    public void AddSeparator() => _menu.AddSeparator();

    public ToolStripItem AddToggleMenu(ICommand command) => _menu.AddToggleMenu(command);

    protected override void OnOpening(CancelEventArgs e)
    {
      CommandBindings.Update();
      base.OnOpening(e);
    }
  }

  internal sealed class ContextMenuCollection : IMenuCollection
  {
    public IMenu Add(string name) => new CommandContextMenuStrip { Name = name };
  }

  /// <summary>Adds command buttons and labels to a tool bar or status bar.</summary>
  internal static class ToolbarItems
  {
    public static ToolStripItem AddButton(ToolStrip strip, ICommand command, bool showText, bool toggle)
    {
      ToolStripButton button = new ToolStripButton(command.Text, command.Image) { Name = command.Name, ToolTipText = command.Text.Replace("&", string.Empty) };

      button.DisplayStyle = showText || button.Image == null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
      button.Click += (sender, e) => command.Execute(CommandSource.Toolbar);
      CommandBindings.Add(button, () =>
      {
        button.Enabled = command.Enabled;
        button.Checked = toggle && command.Checked;
      });
      strip.Items.Add(button);

      return button;
    }

    public static ToolStripItem AddLabel(ToolStrip strip, string name, string text, string toolTip, Image image)
    {
      CommandToolStripStatusLabel label = new CommandToolStripStatusLabel { Name = name, Text = text, ToolTipText = toolTip, Image = image };

      strip.Items.Add(label);

      return label;
    }
  }

  public class CommandToolStrip : ToolStrip, IToolbar
  {
    public ToolStripItemCollection Buttons => this.Items;

    public ToolStripItem AddButton(ICommand command) => ToolbarItems.AddButton(this, command, false, false);

    public ToolStripItem AddButton(ICommand command, bool showText) => ToolbarItems.AddButton(this, command, showText, false);

    public ToolStripItem AddLabel(string name, string text, string toolTip, Image image) => ToolbarItems.AddLabel(this, name, text, toolTip, image);

    public void AddSeparator() => this.Items.Add(new ToolStripSeparator());

    public ToolStripItem AddToggleButton(ICommand command) => ToolbarItems.AddButton(this, command, false, true);
  }

  public class CommandStatusStrip : StatusStrip, IToolbar
  {
    public ToolStripItemCollection Buttons => this.Items;

    public ToolStripItem AddButton(ICommand command) => ToolbarItems.AddButton(this, command, false, false);

    public ToolStripItem AddButton(ICommand command, bool showText) => ToolbarItems.AddButton(this, command, showText, false);

    public ToolStripItem AddLabel(string name, string text, string toolTip, Image image) => ToolbarItems.AddLabel(this, name, text, toolTip, image);

    public void AddSeparator() => this.Items.Add(new ToolStripSeparator());

    public ToolStripItem AddToggleButton(ICommand command) => ToolbarItems.AddButton(this, command, false, true);
  }

  public class CommandToolStripStatusLabel : ToolStripStatusLabel
  {
  }

  internal sealed class ToolbarCollection : IToolbarCollection
  {
    private readonly ApplicationForm _form;

    public ToolbarCollection(ApplicationForm form)
    {
      _form = form;
    }

    public IToolbar Add(string name)
    {
      CommandToolStrip toolbar = new CommandToolStrip { Name = name };

      _form.AddToolbar(toolbar);

      return toolbar;
    }
  }

  public static class CommandBars
  {
    /// <summary>Adds the Help menu, with the about box, to the end of the main menu.</summary>
    public static void CreateHelpMenu()
    {
      AboutCommand about = new AboutCommand();

      ServiceManager.Current.CommandManager.Add(about);
      ServiceManager.Current.Application.MainMenu.AddMenu("&Help").AddMenuItem(about);
    }
  }

  public class MruCommandToolStripMenuItem : ToolStripMenuItem
  {
    public MruCommandToolStripMenuItem(RecentFilesCommand command)
    {
      CommandBindings.AttachDropDown(this, command.CreateDropDownItems);
    }
  }

  public class ThemeCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ThemeCommandToolStripMenuItem()
    {
      CommandBindings.AttachDropDown(this, () => ((ThemeCommand)ServiceManager.Current.CommandManager[typeof(ThemeCommand)]).CreateDropDownItems());
    }
  }

  /// <summary>Lists the external tools; choosing one runs it with its variables replaced.</summary>
  public class ExternalToolCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ExternalToolCommandToolStripMenuItem()
    {
      this.Text = "External &Tools";
      CommandBindings.AttachDropDown(this, () => ServiceManager.Current.GetService<ApplicationForm>().ExternalTools.Select(tool => (ToolStripItem)new ToolStripMenuItem(tool.Title, null, (sender, e) => Run(tool))));
    }

    private static void Run(ExternalTool tool)
    {
      try
      {
        ServiceManager.Current.GetService<ApplicationForm>().ExternalTools.Run(tool);
      }
      catch (Win32Exception ex)
      {
        ExceptionManager.ProcessUserException(ex, tool.Title, "The tool could not be started.");
      }
    }
  }
}
