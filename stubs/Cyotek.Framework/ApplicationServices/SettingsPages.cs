// Stand-in for the maker's standard settings pages, for the values of AppSettings itself.
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.ApplicationServices.Windows.Forms.Settings
{
  public static class SettingsPages
  {
    public static UiSettingGroupPage CreateAppearancePage()
    {
      UiSettingGroupPage page = new UiSettingGroupPage("appearance", "Appearance", "How the window looks.");
      UiSettingGroup group = new UiSettingGroup("window", "Window");

      group.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.ShowStatusBar), Text = "Show the status bar", Value = ServiceManager.Current.Settings.ShowStatusBar });
      page.Groups.Add(group);

      return page;
    }

    public static UiSettingGroupPage CreateGeneralPage() => new UiSettingGroupPage("general", "General", "General settings.");

    public static UiSettingGroupPage CreateNotificationPage()
    {
      UiSettingGroupPage page = new UiSettingGroupPage("notifications", "Notifications", "How the program tells you that a task has finished.");
      UiSettingGroup group = new UiSettingGroup("sounds", "Sounds");

      group.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.PlaySounds), Text = "Play a sound when a task finishes", Value = ServiceManager.Current.Settings.PlaySounds });
      page.Groups.Add(group);

      return page;
    }
  }
}
