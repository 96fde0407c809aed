/*
 * Builds the main menu and the link map's context menu from commands held by the command manager
 * service. The main-menu methods fetch registered commands by type through the manager's indexer
 * and append them, with separators and submenus, under the application's main menu. The order of
 * the calls and of the AddMenuItem lines is the order the user sees. The context menu first
 * creates nine commands bound to the project explorer tree and stores them under string keys. It
 * then looks them up by those keys to fill a new menu attached to that tree.
 */
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Resources;
using Cyotek.Web.Crawler.Ui.Commands;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.ApplicationServices.Commands;
using Cyotek.WebCopy.ApplicationServices.Resources;
using Cyotek.WebCopy.Wizards.Commands;

namespace Cyotek.WebCopy.Client
{
    /// <summary>
    /// Provides various command related helper methods.
    /// </summary>
    internal static class MenuBuilder
    {
        #region Static Methods

        /// <summary>
        /// Creates the context menus.
        /// </summary>
        public static void BuildContextMenus()
        {
            // The context menu collection comes from the application service, and only the link
            // map menu is built into it here.
            ICommandManager commands;
            // link map
            commands = ServiceManager.Current.CommandManager;
            CreateLinkMapContextMenu(ServiceManager.Current.Application.ContextMenus, commands);
        }

        /// <summary>
        /// Creates the main menu.
        /// </summary>
        public static void BuildMenus()
        {
            // Commands are resolved by type, so every command named below must already be
            // registered with the manager before this runs.
            ICommandManager commands;
            commands = ServiceManager.Current.CommandManager;
            // main menu
            {
                IMenu menu;
                menu = ServiceManager.Current.Application.MainMenu;
                // Each call appends one top-level menu, so these lines set the order File, Edit,
                // Tasks, Reports, View, Tools, then Help.
                CreateFileMenu(menu, commands);
                CreateEditMenu(menu, commands);
                CreateTasksMenu(menu, commands);
                BuildReportsMenu(menu, commands);
                CreateViewMenu(menu, commands);
                CreateToolsMenu(menu, commands);
                // ensure help menu remains last
                CommandBars.CreateHelpMenu();
            }
        }

        /// <summary>
        /// Unlike its sibling methods, this one is public and adds a Reports menu under whatever
        /// root it is given.
        /// </summary>
        public static void BuildReportsMenu(IMenu root, ICommandManager commands)
        {
            IMenu menu;
            menu = root.AddMenu(WebCopyStrings.ReportsMenu);
            menu.AddMenuItem(commands[typeof(ViewWebsiteSizeCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(ReportListCommand)]);
        }

        private static void CreateEditMenu(IMenu root, ICommandManager commands)
        {
            IMenu menu;
            menu = root.AddMenu(WebCopyStrings.EditMenu);
            menu.AddMenuItem(commands[typeof(EditCutCommand)]);
            menu.AddMenuItem(commands[typeof(EditCopyCommand)]);
            menu.AddMenuItem(commands[typeof(EditPasteCommand)]);
        }

        private static void CreateFileMenu(IMenu root, ICommandManager commands)
        {
            IMenu menu, submenu;
            menu = root.AddMenu(WebCopyStrings.FileMenu);
            submenu = menu.AddMenu(WebCopyStrings.NewSubMenu);
            submenu.AddMenuItem(commands[typeof(NewProjectWizardCommand)]);
            submenu.AddMenuItem(commands[typeof(ImportProjectWizardCommand)]);
            menu.AddMenuItem(commands[typeof(OpenFileCommand)]);
            menu.AddMenuItem(commands[typeof(SaveFileCommand)]);
            menu.AddMenuItem(commands[typeof(SaveFileAsCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(ExportLinkMapToCsvCommand)]);
            menu.AddSeparator();
            // The recent files entry supplies its own menu item, built around the same command
            // instance. The cast needs the lookup to return a RecentFilesCommand, otherwise an
            // InvalidCastException is thrown.
            menu.AddMenuItem(commands[typeof(RecentFilesCommand)], Keys.None, new MruCommandToolStripMenuItem((RecentFilesCommand)commands[typeof(RecentFilesCommand)]));
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(ExitCommand)]);
        }

        private static void CreateTasksMenu(IMenu root, ICommandManager commands)
        {
            IMenu menu;
            // The separators split the menu into groups: browsing the site, running an analysis or
            // a copy, the project's settings editors, and project properties.
            menu = root.AddMenu(WebCopyStrings.TasksMenu);
            menu.AddMenuItem(commands[typeof(OpenSiteInBrowserCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(QuickAnalyzeWebsiteCommand)]);
            menu.AddMenuItem(commands[typeof(AnalyzeWebsiteCommand)]);
            menu.AddMenuItem(commands[typeof(CopyWebsiteCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(CopySettingsEditorCommand)]);
            menu.AddMenuItem(commands[typeof(AdditionalHostsEditorCommand)]);
            menu.AddMenuItem(commands[typeof(InclusionExclusionSettingsEditorCommand)]);
            menu.AddMenuItem(commands[typeof(RulesEditorCommand)]);
            menu.AddMenuItem(commands[typeof(FormsEditorCommand)]);
            menu.AddMenuItem(commands[typeof(ProxySettingsCommand)]);
            menu.AddMenuItem(commands[typeof(UserAgentEditorCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(ProjectPropertiesCommand)]);
        }

        private static void CreateLinkMapContextMenu(IMenuCollection menus, ICommandManager commands)
        {
            IMenu root;
            TreeView linksView;
            // nameof gives the literal type name, so the prefix is "ContextMenuStrip." and a key
            // reads like "ContextMenuStrip.UriNodeCopyUrlCommand". The same prefix also names the
            // new menu.
            const string menuPrefix = nameof(ContextMenuStrip) + ".";
            // The project explorer control must exist and be a TreeView. A control of another type
            // fails this cast, and a null result fails when the menu is attached at the end.
            linksView = (TreeView)ServiceManager.Current.FindControl(Constants.ControlProjectExplorer);
            // These commands are created here rather than taken from a registered assembly. Each
            // one is given the tree and stored under its prefixed key.
            commands.Add(new UriNodeCopyUrlCommand(menuPrefix + nameof(UriNodeCopyUrlCommand), linksView));
            commands.Add(new UriNodeOpenUrlCommand(menuPrefix + nameof(UriNodeOpenUrlCommand), linksView));
            commands.Add(new UriNodeEditLocalFileCommand(menuPrefix + nameof(UriNodeEditLocalFileCommand), linksView));
            commands.Add(new UriNodeOpenLocalFileCommand(menuPrefix + nameof(UriNodeOpenLocalFileCommand), linksView));
            commands.Add(new UriNodeOpenLocalFolderCommand(menuPrefix + nameof(UriNodeOpenLocalFolderCommand), linksView));
            commands.Add(new UriNodeLinkMapCommand(menuPrefix + nameof(UriNodeLinkMapCommand), linksView));
            commands.Add(new UriNodeAddRuleCommand(menuPrefix + nameof(UriNodeAddRuleCommand), linksView));
            commands.Add(new UriNodeAutoRuleCommand(menuPrefix + nameof(UriNodeAutoRuleCommand), linksView));
            commands.Add(new UriNodeLinkPropertiesCommand(menuPrefix + nameof(UriNodeLinkPropertiesCommand), linksView));
            root = menus.Add(menuPrefix);
            // root menu
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeOpenUrlCommand)]);
            // open file
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeOpenLocalFolderCommand)]);
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeOpenLocalFileCommand)]);
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeEditLocalFileCommand)]);
            root.AddSeparator();
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeAddRuleCommand)]);
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeAutoRuleCommand)]);
            root.AddSeparator();
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeCopyUrlCommand)]);
            root.AddSeparator();
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeLinkMapCommand)]);
            root.AddSeparator();
            // The excluded items command is the one entry fetched by type, so it must have been
            // registered elsewhere beforehand.
            root.AddMenuItem(commands[typeof(ShowExcludedItemsCommand)]);
            root.AddSeparator();
            root.AddMenuItem(commands[menuPrefix + nameof(UriNodeLinkPropertiesCommand)]);
            // The cast requires the menu returned by menus.Add to be a ContextMenuStrip. Assigning
            // it makes it the tree's right-click menu.
            linksView.ContextMenuStrip = (ContextMenuStrip)root;
        }

        private static void CreateToolsMenu(IMenu root, ICommandManager commands)
        {
            IMenu menu;
            menu = root.AddMenu(WebCopyStrings.ToolsMenu);
            menu.AddMenuItem(commands[typeof(ClearLinkMapCommand)]);
            menu.AddMenuItem(commands[typeof(RemoveMissingLinksCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(TestUrlCommand)]);
            menu.AddMenuItem(commands[typeof(TestRulesCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(CaptureFormCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(AddinManagerCommand)]);
            // This entry is passed a null command and relies on the custom
            // ExternalToolCommandToolStripMenuItem. It sits between the add-in manager and the
            // external tools configuration.
            menu.AddMenuItem(null, Keys.None, new ExternalToolCommandToolStripMenuItem());
            menu.AddMenuItem(commands[typeof(ExternalToolsConfigurationCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(commands[typeof(ToolsOptionsCommand)]);
        }

        private static void CreateViewMenu(IMenu root, ICommandManager commands)
        {
            ViewListCommand viewList;
            IMenu menu;
            ToolStripMenuItem toolbars;
            menu = root.AddMenu(WebCopyStrings.ViewsMenu);
            // The view list command is handed the View menu itself before any items are added. It
            // is later added to that same menu as an item.
            viewList = (ViewListCommand)commands[typeof(ViewListCommand)];
            viewList.Menu = menu;
            menu.AddMenuItem(commands[typeof(ViewLinkMapCommand)]);
            menu.AddSeparator();
            // The toolbars submenu lists the window's toolbars each time it opens; choosing one hides or shows it.
            toolbars = new ToolStripMenuItem(WebCopyStrings.ViewSubMenu);
            // Each toolbar entry is named after the bar's Name and is checked if the bar is
            // visible when the list is built. Its click handler captures that bar. With no
            // CommandToolStrip controls the sequence is empty.
            CommandBindings.AttachDropDown(toolbars, () => ServiceManager.Current.GetService<ApplicationForm>().GetControls<CommandToolStrip>().Select(bar => (ToolStripItem)new ToolStripMenuItem(bar.Name, null, (sender, e) => bar.Visible = !bar.Visible) { Checked = bar.Visible }));
            menu.AddMenuItem(null, Keys.None, toolbars);
            // The status bar entry is added as a toggle item rather than a plain command item.
            menu.AddToggleMenu(commands[typeof(StatusBarToggleCommand)]);
            menu.AddSeparator();
            menu.AddMenuItem(viewList);
            menu.AddSeparator();
            // The theme entry uses a custom ThemeCommandToolStripMenuItem with no shortcut key.
            menu.AddMenuItem(commands[typeof(ThemeCommand)], Keys.None, new ThemeCommandToolStripMenuItem());
        }

        #endregion
    }
}
