// Stand-ins for the maker's small services: error reports (shown, never sent), sounds, the
// donation address (read from the settings), opening addresses and folders, message boxes.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Windows.Forms;

namespace Cyotek.ExceptionHandler
{
  public static class ExceptionManager
  {
    public static void ProcessUserException(Exception exception, string title, string message)
    {
      ProcessUserException(exception, title, message, null);
    }

    /// <summary>Shows the message (formatted with the arguments) and the error.</summary>
    public static void ProcessUserException(Exception exception, string title, string message, object[] args)
    {
      MessageBox.Show((args == null ? message : string.Format(message, args)) + Environment.NewLine + Environment.NewLine + exception.GetBaseException().Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>Shows the report that would be sent: the description and each error with its trace. Nothing is sent.</summary>
    public static void ShowSendReportDialog(Exception[] exceptions, DateTime time, bool includeTraceInformation, string description)
    {
      using (Form form = new Form { Text = "Error report", Width = 640, Height = 480, StartPosition = FormStartPosition.CenterParent })
      {
        form.Controls.Add(new TextBox
        {
          Multiline = true,
          ReadOnly = true,
          ScrollBars = ScrollBars.Both,
          Dock = DockStyle.Fill,
          Text = time.ToString("u") + Environment.NewLine + description + Environment.NewLine + string.Join(Environment.NewLine, exceptions.Select(e => includeTraceInformation ? e.ToString() : e.Message))
        });
        form.ShowDialog();
      }
    }
  }
}

namespace Cyotek.Media.Audio.Common
{
  /// <summary>Plays the system's sounds on Windows. On other systems it plays nothing: Mono's player spins forever on a machine without a sound card.</summary>
  public static class AudioResourcePlayer
  {
    public static void PlayFailed() => Play(SystemSounds.Hand);

    public static void PlaySuccess() => Play(SystemSounds.Asterisk);

    private static void Play(SystemSound sound)
    {
      if (Environment.OSVersion.Platform != PlatformID.Unix)
      {
        sound.Play();
      }
    }
  }
}

namespace Cyotek.Web
{
  public static class CyotekUri
  {
    /// <summary>The donation address kept in the settings as "DonateUri"; <c>null</c> when none is set.</summary>
    public static string GetDonateUri() => SettingsKey.DefaultSettings?.GetString("DonateUri", null);
  }
}

namespace Cyotek.ApplicationServices
{
  public static class ApplicationEnvironment
  {
    public static string UserSettingsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AssemblyHelpers.GetCompanyName(Assembly.GetEntryAssembly()), AssemblyHelpers.GetProductName());
  }

  public static class ProcessHelpers
  {
    /// <summary>Opens the address, file or folder with the desktop's handler (xdg-open on Unix); nothing happens for an empty address.</summary>
    public static void OpenUrl(string url)
    {
      if (!string.IsNullOrEmpty(url))
      {
        Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("xdg-open", "\"" + url.Replace("\"", "\\\"") + "\"") { UseShellExecute = false } : new ProcessStartInfo(url) { UseShellExecute = true });
      }
    }
  }

  public static class WindowsExplorer
  {
    public static void OpenFolderInExplorer(string path) => ProcessHelpers.OpenUrl(path);
  }

  public static class MessageWindow
  {
    public static DialogResult Show(string text, MessageBoxIcon icon) => Show(text, AssemblyHelpers.GetProductName(), MessageBoxButtons.OK, icon);

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(ServiceManager.Current.Application as IWin32Window, text, caption, buttons, icon);

    public static void Warn(string text, string caption) => Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
  }
}
