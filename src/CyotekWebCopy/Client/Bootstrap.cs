/*
 * Starts the program. Main makes the registry the default settings store and sets up the forms
 * layer once. It then hands ServicesApplication the main form type, the start-page mode, the
 * WebCopy settings and a callback. The callback adds the add-ins path to the plugin manager and
 * registers commands with the command manager service. Only after that does it build the menus and
 * toolbars, because MenuBuilder looks commands up by type and needs them registered first.
 */
using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Web.Crawler.Ui.Commands;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.ApplicationServices.Commands;
using Cyotek.WebCopy.ApplicationServices.Resources;
using Cyotek.WebCopy.Wizards.Commands;

namespace Cyotek.WebCopy.Client
{
    internal static class Bootstrap
    {
        #region Static Methods

        [STAThread]
        private static void Main()
        {
            // generic stuff
            SettingsKey.DefaultSettings = new RegistrySettingsKey();
            // If setup has already happened, the check skips Initialize so it does not run a
            // second time.
            if (!FormsSetup.IsInitialized())
            {
                FormsSetup.Initialize();
            }
            StartupMode startupMode = StartupMode.StartPage;
            ServicesApplication.Initialize(typeof(MainForm), startupMode, new WebCopyAppSettings(), () =>
            {
                ICommandManager commandManager;
                PluginManager.AddAssemblyPath(StringConstants.AddInsPath);
                // commands
                commandManager = ServiceManager.Current.GetService<ICommandManager>();
                // The open, save and save-as commands are added as instances built with a key, a
                // file filter and an extension. The other commands come in through the assemblies
                // passed to RegisterAssembly below.
                commandManager.Add(new OpenFileCommand(StringConstants.OpenFileKey, WebCopyStrings.Filter, WebCopyStrings.Extension));
                commandManager.Add(new SaveFileCommand(StringConstants.SaveFileKey, WebCopyStrings.Filter, WebCopyStrings.Extension));
                commandManager.Add(new SaveFileAsCommand(StringConstants.SaveFileKey, WebCopyStrings.Filter, WebCopyStrings.Extension));
                commandManager.RegisterAssembly(typeof(NewProjectWizardCommand).Assembly);
                commandManager.RegisterAssembly(typeof(NewFileCommand).Assembly);
                commandManager.RegisterAssembly(typeof(CopyWebsiteCommand).Assembly);
                commandManager.RegisterAssembly(typeof(OpenSiteInBrowserCommand).Assembly);
                commandManager.RegisterAssembly(typeof(ToolsOptionsCommand).Assembly);
                commandManager.RegisterAssemblies();
                // main menu
                MenuBuilder.BuildMenus();
                ToolbarSetup.InitializeToolbars();
            });
        }

        #endregion
    }
}
