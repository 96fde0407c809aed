namespace Cyotek
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using Analytics.Client;
  internal static class AnalyticsReporter
  {
    public static void TrackEntryAssembly()
    {
      AnalyticsReporter.InitializeForAssembly(Assembly.GetEntryAssembly());
    }
    public static void InitializeWithOptions(bool isEnabled, string applicationId)
    {
      AnalyticsReporter.Initialize(Assembly.GetEntryAssembly(), isEnabled, applicationId);
    }
    public static void InitializeForAssembly(Assembly assembly)
    {
      AnalyticsReporter.Initialize(assembly, true, null);
    }
    public static void SaveSessionIfNeeded()
    {
      // Nothing is saved without a current journal, an application id and some recorded data.
      Journal journal = Journal.Current;
      if (journal != null && !string.IsNullOrEmpty(journal.ApplicationId) && AnalyticsReporter.HasAnyContent(journal))
      {
        try
        {
          // Failures while saving are ignored so that analytics never stops the tool.
          journal.SaveSession(true, true, false);
        }
        catch
        {
        }
      }
    }
    public static void ConfigureJournal(bool isEnabled)
    {
      Journal journal = Journal.Current;
      journal.ThrowExceptionIfTransportAgentNotFound = true;
      journal.IsTransportDisabled = false;
      journal.IsEnabled = isEnabled;
    }
    /// <summary>
    /// Any gauge counts as content. Without counters there is none. If the named counter is absent,
    /// other counters are enough; if present, it must hold more than one item.
    /// </summary>
    private static bool HasAnyContent(IMetricsContext journal)
    {
      Counter counter;
      if (journal == null)
      {
        return false;
      }
      if (journal.Gauges.Any())
      {
        return true;
      }
      if (!journal.Counters.Any())
      {
        return false;
      }
      if (!journal.TryGetCounter(StringTable.GetString(30151), out counter))
      {
        return true;
      }
      return counter.Value.Items.Length > 1;
    }
    private static void Initialize(Assembly assembly, bool isEnabled, string applicationId)
    {
      if (assembly == null)
      {
        throw new ArgumentNullException(StringTable.GetString(29770));
      }
      // An explicit id takes precedence over the product code read from the assembly.
      string productCode = applicationId;
      if (productCode == null)
      {
        productCode = AssemblyHelpers.GetProductCode(assembly);
      }
      string companyName = AssemblyHelpers.GetCompanyName(assembly);
      Version productVersion = AssemblyHelpers.GetProductVersion(assembly);
      // The file version is used when the assembly has no product version.
      if (productVersion == null)
      {
        productVersion = AssemblyHelpers.GetFileVersion(assembly);
      }
      new AssemblyDesktopJournal().Initialize(companyName, productCode, productVersion.ToString());
      SettingsKey settingsKey = SettingsKey.DefaultSettings;
      // The stored setting can only switch tracking off when the caller enables it; it defaults to
      // on.
      if (settingsKey != null && isEnabled)
      {
        AnalyticsReporter.ConfigureJournal(settingsKey.GetBoolean(StringTable.GetString(29811), true));
      }
    }
    private sealed class AssemblyDesktopJournal : DesktopJournal
    {
      protected override IEnumerable<EnvironmentEntry> GetEnvironmentEntries()
      {
        List<EnvironmentEntry> entries;
        Assembly entryAssembly = Assembly.GetEntryAssembly();
        entries = new List<EnvironmentEntry>();
        entries.Add(new EnvironmentEntry(StringTable.GetString(30202), StringTable.GetString(29964)));
        if (entryAssembly != null)
        {
          entries.Add(new EnvironmentEntry(StringTable.GetString(30002), AssemblyHelpers.GetProductComponent(entryAssembly)));
        }
        // The custom entries come first, followed by the standard desktop entries.
        entries.AddRange(base.GetEnvironmentEntries());
        return entries;
      }
    }
  }
}
