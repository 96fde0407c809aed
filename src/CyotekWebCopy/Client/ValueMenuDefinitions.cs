/*
 * Builds key/value item dictionaries for file names and folders, starting from the external tools
 * dialog's defaults.
 */
using System.Collections.Generic;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Resources;
using Cyotek.WebCopy.ApplicationServices.Resources;

namespace Cyotek.WebCopy.Client
{
    public static class ValueMenuDefinitions
    {
        #region Static Methods

        public static IDictionary<string, string> GetFileNameItems()
        {
            IDictionary<string, string> output;
            output = new Dictionary<string, string>();
            ExternalToolsDialog.AddDefaultFileItems(output);
            // The key number follows the current count. If the defaults added three entries, the
            // key is Constants.File plus "4". Add throws ArgumentException if a key already
            // exists.
            output.Add(Constants.File + (output.Count + 1).ToString(), Constants.WebCopy);
            output.Add(Constants.Tools, Constants.Open_With);
            return output;
        }

        public static IDictionary<string, string> GetFolderItems()
        {
            Dictionary<string, string> output;
            output = new Dictionary<string, string>();
            ExternalToolsDialog.AddDefaultFolderItems(output);
            return output;
        }

        #endregion
    }
}
