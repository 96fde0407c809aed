using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Web.Crawler.Ui.Commands;
using Cyotek.WebCopy.ApplicationServices.Commands;
using Cyotek.WebCopy.Wizards.Commands;
using Cyotek.WebCopy.Client.Properties;

namespace Cyotek.WebCopy.Client
{
    /// <summary>
    /// Provides methods for creating the default user interface for the application, including toolbars and other
    /// operations.
    /// </summary>
    internal static class ToolbarSetup
    {
        #region Methods        

        /// <summary>
        /// Creates and populates the default toolbar collection and the status bar.
        /// </summary>
        public static void InitializeToolbars()
        {
            // Builds the toolbars in a fixed order (file, clipboard, project, website) and then
            // fills the status bar.
            ICommandManager commands;
            IToolbarCollection toolbars;

            // Every button is looked up in this command manager by its command type.
            commands = ServiceManager.Current.CommandManager;

            toolbars = ServiceManager.Current.Application.Toolbars;
            AddFileToolbar(toolbars, commands);
            AddClipboardToolbar(toolbars, commands);
            AddProjectToolbar(toolbars, commands);
            AddWebsiteToolbar(toolbars, commands);
            PopulateStatusBar(ServiceManager.Current.Application.StatusBar);
        }

        /// <summary>
        /// Adds the clipboard buttons to the toolbar collection.
        /// </summary>
        /// <param name="toolbars">The toolbar collection.</param>
        /// <param name="commands">The command manager.</param>
        private static void AddClipboardToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add(LocalizedText.ky(13714));
            toolbar.AddButton(commands[typeof(EditCutCommand)]);
            toolbar.AddButton(commands[typeof(EditCopyCommand)]);
            toolbar.AddButton(commands[typeof(EditPasteCommand)]);
        }

        /// <summary>
        /// Adds three status bar labels, each with empty text and an image. All of them start
        /// hidden.
        /// </summary>
        private static void PopulateStatusBar(IToolbar toolbar)
        {
            toolbar.AddLabel(LocalizedText.ky(12461), string.Empty, LocalizedText.ky(12420), Resources.PendingRequestsImage).Visible = false;
            toolbar.AddLabel(LocalizedText.ky(15448), string.Empty, LocalizedText.ky(15556), Resources.DownloadedSizeImage).Visible = false;
            toolbar.AddLabel(LocalizedText.ky(15532), string.Empty, LocalizedText.ky(15505), Resources.ElapsedTimeImage).Visible = false;
        }

        /// <summary>
        /// Adds the copy website buttons to the toolbar collection.
        /// </summary>
        /// <param name="toolbars">The toolbar collection.</param>
        /// <param name="commands">The command manager.</param>
        private static void AddWebsiteToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add(LocalizedText.ky(15694));
            toolbar.AddButton(commands[typeof(ViewWebsiteSizeCommand)]);
            toolbar.AddButton(commands[typeof(ViewLinkMapCommand)]);
            // The separator sets the URL test button apart from the two view buttons.
            toolbar.AddSeparator();
            toolbar.AddButton(commands[typeof(TestUrlCommand)], true);
        }

        /// <summary>
        /// Adds the file buttons to the toolbar collection.
        /// </summary>
        /// <param name="toolbars">The toolbar collection.</param>
        /// <param name="commands">The command manager.</param>
        private static void AddFileToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add(LocalizedText.ky(14173));
            toolbar.AddButton(commands[typeof(NewProjectWizardCommand)]);
            toolbar.AddButton(commands[typeof(OpenFileCommand)]);
            toolbar.AddButton(commands[typeof(SaveFileCommand)]);
        }

        /// <summary>
        /// Adds the project buttons to the toolbar collection.
        /// </summary>
        /// <param name="toolbars">The toolbar collection.</param>
        /// <param name="commands">The command manager.</param>
        private static void AddProjectToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add(LocalizedText.ky(13928));
            toolbar.AddButton(commands[typeof(ProjectPropertiesCommand)]);
            // Separators split project properties, the analyze and copy actions, and the
            // auto-scroll toggle into groups.
            toolbar.AddSeparator();
            toolbar.AddButton(commands[typeof(QuickAnalyzeWebsiteCommand)], true);
            toolbar.AddButton(commands[typeof(AnalyzeWebsiteCommand)]);
            toolbar.AddButton(commands[typeof(CopyWebsiteCommand)], true);
            toolbar.AddSeparator();
            // Added as a toggle button, not a plain button.
            toolbar.AddToggleButton(commands[typeof(AutoScrollToggleCommand)]);
        }

        #endregion
    }
}
