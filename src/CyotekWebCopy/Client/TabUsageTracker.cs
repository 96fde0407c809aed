using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices;

namespace Cyotek.WebCopy.Client
{
    /// <summary>
    /// Records which tabs get opened, counted under a per-tab key derived from the page name.
    /// </summary>
    internal static class TabUsageTracker
    {
        public static void TrackTabUsage(TabPage page)
        {
            // Pages whose first control is an IViewerInterface are not counted, but pages with no
            // controls are. Names shorter than the 8 characters used below (such as hidden-string
            // tokens) are not counted either.
            if (page != null && page.Name.Length >= 8 && (page.Controls.Count == 0 || !(page.Controls[0] is IViewerInterface)))
            {
                string name;

                name = page.Name;
                // Capitalises the first letter and drops the last seven characters, so the name
                // needs at least 8 characters; for example "settingsTabPage" (15) gives "S" +
                // Substring(1, 7) = "Settings".
                Session.IncrementCounter(LocalizedText.ky(13792), char.ToUpperInvariant(name[0]) + name.Substring(1, name.Length - 8));
            }
        }

        /// <summary>
        /// Matches the seven names below, ignoring case; null matches none of them.
        /// </summary>
        public static bool IsSiteMapProperty(string propertyName)
        {
            return string.Equals(propertyName, LocalizedText.ky(13735), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13701), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13920), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13938), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13917), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13856), StringComparison.OrdinalIgnoreCase) ||
              string.Equals(propertyName, LocalizedText.ky(13855), StringComparison.OrdinalIgnoreCase);
        }
    }
}
