/*
 * Assembles the pages shown by the settings form. Each private builder reads the current
 * WebCopyAppSettings from the service manager, seeds setting entries with those values, and wraps
 * them in groups on a page. Two pages start from the shared SettingsPages builders and get extra
 * groups, while the others are built from scratch. The notification page comes unchanged from
 * SettingsPages. BuildSettingsPages calls each builder once and adds the results in a fixed order.
 * Every call builds new objects, so the values shown are the ones current at that moment.
 */
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms.Settings;
using Cyotek.Web.Crawler.Ui.Settings;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.WebCopy.Client.Design;

namespace Cyotek.WebCopy.Client
{
    /// <summary>
    /// Provides methods for creating the various setting pages used by the program.
    /// </summary>
    internal static class SettingsPageBuilder
    {
        #region Methods        

        /// <summary>
        /// Creates the collection of settings pages.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPageCollection"/>.</returns>
        internal static UiSettingGroupPageCollection BuildSettingsPages()
        {
            UiSettingGroupPageCollection pages;

            pages = new UiSettingGroupPageCollection();

            // The order of these Add calls is the order of the pages in the collection; the
            // notification page is the only one taken directly from the shared builders without
            // changes here.
            pages.Add(CreateGeneralPage());
            pages.Add(CreateAppearancePage());
            pages.Add(CreateAcceptLanguagePage());
            pages.Add(CreateFoldersPage());
            pages.Add(SettingsPages.CreateNotificationPage());
            pages.Add(CreateBufferPage());

            return pages;
        }

        /// <summary>
        /// Creates the buffer settings page.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPage"/>.</returns>
        private static UiSettingGroupPage CreateBufferPage()
        {
            UiSettingGroupPage result;
            UiSettingGroup downloading;
            WebCopyAppSettings settings;

            // Application.Settings is cast to WebCopyAppSettings, so these builders need the
            // running application to supply that settings type; any other type throws
            // InvalidCastException.
            settings = (WebCopyAppSettings)ServiceManager.Current.Application.Settings;

            result = new UiSettingGroupPage(LocalizedText.ky(13816), LocalizedText.ky(13776), LocalizedText.ky(13755));

            // The same localized text is passed for both constructor arguments of this group.
            downloading = new UiSettingGroup(LocalizedText.ky(13864), LocalizedText.ky(13864));
            // Both buffer sizes start from the stored settings values and have their Maximum set
            // to short.MaxValue, that is 32767.
            downloading.Settings.Add(new IntegerUiSetting
            {
                Name = LocalizedText.ky(13838),
                Text = LocalizedText.ky(13847),
                Value = settings.HttpBufferSize,
                Maximum = short.MaxValue
            });
            downloading.Settings.Add(new IntegerUiSetting
            {
                Name = LocalizedText.ky(14079),
                Text = LocalizedText.ky(14030),
                Value = settings.MemoryBufferSize,
                Maximum = short.MaxValue
            });

            result.Groups.Add(downloading);

            return result;
        }

        /// <summary>
        /// Creates the appearance page for the settings form.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPage"/>.</returns>
        private static UiSettingGroupPage CreateAppearancePage()
        {
            UiSettingGroupPage result;

            result = SettingsPages.CreateAppearancePage();

            // Inserting at index 0 places the sitemap tree view group before every group the
            // shared appearance page already holds.
            result.Groups.Insert(0, new SitemapTreeviewSettings());

            return result;
        }

        /// <summary>
        /// Creates the download folder settings page.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPage"/>.</returns>
        private static UiSettingGroupPage CreateFoldersPage()
        {
            UiSettingGroupPage result;
            UiSettingGroup folders;
            WebCopyAppSettings settings;

            settings = (WebCopyAppSettings)ServiceManager.Current.Application.Settings;
            result = new UiSettingGroupPage(LocalizedText.ky(13961), LocalizedText.ky(12521), LocalizedText.ky(12516));

            folders = new UiSettingGroup(LocalizedText.ky(12576), LocalizedText.ky(13137));
            // DefaultSavePath seeds a folder name setting, which is the only entry on this page.
            folders.Settings.Add(new FolderNameUiSetting
            {
                Name = LocalizedText.ky(13229),
                Text = LocalizedText.ky(15464),
                Value = settings.DefaultSavePath
            });

            result.Groups.Add(folders);

            return result;
        }

        /// <summary>
        /// Creates the general page.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPage"/>.</returns>
        private static UiSettingGroupPage CreateGeneralPage()
        {
            UiSettingGroupPage result;
            UiSettingGroup messages;
            WebCopyAppSettings settings;

            settings = (WebCopyAppSettings)ServiceManager.Current.Application.Settings;
            // The shared general page is reused, and one more group holding the
            // DefaultToSitemapView flag is appended after its existing groups.
            result = SettingsPages.CreateGeneralPage();

            messages = new UiSettingGroup(LocalizedText.ky(15565), LocalizedText.ky(15565));
            messages.Settings.Add(new BooleanUiSetting
            {
                Name = LocalizedText.ky(15851),
                Text = LocalizedText.ky(15862),
                Value = settings.DefaultToSitemapView
            });

            result.Groups.Add(messages);

            return result;
        }

        /// <summary>
        /// Creates the accept language page.
        /// </summary>
        /// <returns>An instance of <see cref="UiSettingGroupPage"/>.</returns>
        private static UiSettingGroupPage CreateAcceptLanguagePage()
        {
            UiSettingGroupPage result;
            UiSettingGroup languages;
            WebCopyAppSettings settings;

            settings = (WebCopyAppSettings)ServiceManager.Current.Application.Settings;
            result = new UiSettingGroupPage(LocalizedText.ky(15781), LocalizedText.ky(15797), LocalizedText.ky(15747));

            // This group is built with the parameterless constructor, unlike the others, which
            // pass two texts.
            languages = new UiSettingGroup();
            // The accept-language string is given QualityValueSettingEditor as its editor type,
            // and unlike the other settings it sets no Text.
            languages.Settings.Add(new CustomUiSetting<string>(typeof(QualityValueSettingEditor))
            {
                Name = LocalizedText.ky(15999),
                Value = settings.DefaultAcceptLanguage
            });

            result.Groups.Add(languages);

            return result;
        }

        #endregion
    }
}
