using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Cyotek.WebCopy.Client.Properties
{
    // ReSharper disable CheckNamespace

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources
    {
        #region Fields

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        #endregion

        #region Constructors

        internal Resources()
        {
        }

        #endregion

        #region Texts

        internal const string ABOUT_CAPTION = "Completed";

        internal const string ABOUT_CAPTION_FAILEDDOWNLOAD = "The task did not complete";

        internal const string ABOUT_CAPTION_FAILEDDOWNLOAD_RELEASE = "The task did not complete";

        internal const string ABOUT_CAPTION_SUCCESSDOWNLOAD = "The task completed";

        internal const string ABOUT_CAPTION_SUCCESSDOWNLOAD_RELEASE = "The task completed";

        internal const string ABOUT_CLOSE = "Close";

        internal const string ABOUT_DONATE = "Donate";

        internal const string ABOUT_DONATE_NOTE = "If this program is useful to you, please consider a donation.";

        internal const string ABOUT_DOWNLOADEDSIZE = "Downloaded size:";

        internal const string ABOUT_ELAPSEDTIME = "Elapsed time:";

        internal const string ABOUT_ENDTIME = "End time:";

        internal const string ABOUT_FILES = "Files downloaded:";

        internal const string ABOUT_ISSUES = "Issues";

        internal const string ABOUT_STARTTIME = "Start time:";

        internal const string ABOUT_STATUS = "Error report";

        internal const string ABOUT_TITLE = "Completed";

        internal const string ABOUT_VALUE = "0";

        internal const string COMMAND_NEWFILE_NAME = "ImportProjectWizard";

        internal const string COMMAND_NEWFILE_TEXT = "&Blank Project";

        #endregion

        #region Properties

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManagerInstance
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(LocalizedText.ky(14036), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap FirstImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(13956), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap ElapsedTimeImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(13975), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap DownloadedSizeImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14183), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap OpenFolderImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14203), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap PendingRequestsImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14157), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap SixthImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14164), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap CopyWebsiteImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14142), resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap QuickScanImage
        {
            get
            {
                object obj = ResourceManagerInstance.GetObject(LocalizedText.ky(14083), resourceCulture);
                return (Bitmap)obj;
            }
        }

        #endregion
    }
}
