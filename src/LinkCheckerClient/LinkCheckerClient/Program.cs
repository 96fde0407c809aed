/*
 * Sets registry-backed settings as the default, starts the application services maximised, runs
 * the main form, and saves the session after the form closes.
 */
using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.WebCopy.LinkCheckerClient
{
  internal static class Program
  {
    #region Methods

    [STAThread]
    private static void Main()
    {
      SettingsKey.DefaultSettings = new RegistrySettingsKey();

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      ServicesApplication.Initialize(StartupMode.Maximised, new AppSettings());

      Application.Run(new LinkCheckerClientForm());

      Session.Save();
    }

    #endregion
  }
}
