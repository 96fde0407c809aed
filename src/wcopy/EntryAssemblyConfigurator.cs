using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyotek.Analytics.Client;

namespace Cyotek
{
  /// <summary>
  /// Provides helper methods for working with the journal SDK
  /// </summary>
  internal static class EntryAssemblyConfigurator
  {
    #region Static Methods

    /// <summary>
    /// Enables journaling support for the entry assembly
    /// </summary>
    public static void ConfigureForEntryAssembly()
    {
      ConfigureForAssembly(Assembly.GetEntryAssembly());
    }

    /// <summary>
    /// Enables journaling support for the entry assembly
    /// </summary>
    /// <param name="enableJournaling">Determines if journal should be enabled</param>
    /// <param name="settingsKeyName">Name of the settings key, if known</param>
    public static void ConfigureWithOptions(bool enableJournaling, string settingsKeyName)
    {
      EnableJournalCore(Assembly.GetEntryAssembly(), enableJournaling, settingsKeyName);
    }

    /// <summary>
    /// Enables journaling support for the specified assembly
    /// </summary>
    /// <param name="journalAssembly">The assembly.</param>
    public static void ConfigureForAssembly(Assembly journalAssembly)
    {
      EnableJournalCore(journalAssembly, true, null);
    }

    /// <summary>
    /// Saves the journal currently in use, if it has anything to save, and
    /// if it should be saved (i.e. only one event logged and it is an application launch,
    /// which is rather a pointless record).
    /// </summary>
    public static void SaveSessionIfNeeded()
    {
      Journal[] instances = new[] { Journal.Current };

      foreach (Journal journal in instances)
      {
        if (journal != null && !string.IsNullOrEmpty(journal.ApplicationId) && ShouldSaveJournal(journal))
        {
          // Failures while saving are swallowed so that statistics can never stop the tool from
          // exiting normally.
          try
          {
            journal.SaveSession(true, true, false);
          }
          catch
          {
            // don't send any data
          }
        }
      }
    }

    /// <summary>
    /// Enables or disables the current journal
    /// </summary>
    /// <param name="enableJournaling">Determines if journal should be enabled</param>
    public static void SetJournalEnabled(bool enableJournaling)
    {
      Journal journal = Journal.Current;

      // Setting these three properties in one place keeps the transport active whenever the
      // enabled flag is applied.
      journal.ThrowExceptionIfTransportAgentNotFound = true;
      journal.IsTransportDisabled = false;
      journal.IsEnabled = enableJournaling;
    }

    /// <summary>
    /// A journal is saved when it has any gauge, or has counters and either no "launch" counter or
    /// a "launch" counter with more than one item. A journal holding only a single launch entry, or
    /// no gauges and no counters, is not saved.
    /// </summary>
    private static bool ShouldSaveJournal(IMetricsContext target)
    {
      bool result;

      if (target != null)
      {
        if (target.Gauges.Any())
        {
          result = true;
        }
        else if (!target.Counters.Any())
        {
          result = false;
        }
        else
        {
          Counter counter;

          // For example, two recorded launches give an Items length of 2, so the journal is saved;
          // one launch alone gives 1 and it is skipped.
          if (!target.TryGetCounter(@"launch", out counter) || counter.Value.Items.Length > 1)
          {
            result = true;
          }
          else
          {
            result = false;
          }
        }
      }
      else
      {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Enables journaling support for the specified assembly
    /// </summary>
    /// <param name="target">The target assembly.</param>
    /// <param name="journaling">Determines if journal should be enabled</param>
    /// <param name="settingsKeyName">Name of the settings key, if known</param>
    /// <exception cref="System.ArgumentNullException">target</exception>
    private static void EnableJournalCore(Assembly target, bool journaling, string settingsKeyName)
    {
      if (target == null)
      {
        throw new ArgumentNullException(@"target");
      }

      if (settingsKeyName == null)
      {
        // A null key name falls back to the product code, while an empty string is passed through
        // as given.
        settingsKeyName = AssemblyHelpers.GetProductCode(target);
      }

      string company = AssemblyHelpers.GetCompanyName(target);
      // The product version is preferred; the file version is only used when no product version is
      // found.
      Version version = AssemblyHelpers.GetProductVersion(target) ?? AssemblyHelpers.GetFileVersion(target);
      DesktopJournal journal = new EnvironmentJournal();

      journal.Initialize(company, settingsKeyName, version.ToString());

      SettingsKey key = SettingsKey.DefaultSettings;

      // Journaling is only switched on from stored settings when the caller asked for it and
      // default settings exist; the stored flag defaults to true when absent.
      if (key != null && journaling)
      {
        SetJournalEnabled(key.GetBoolean("EnableJournal", true));
      }
    }

    #endregion

    #region Nested Types

    private sealed class EnvironmentJournal : DesktopJournal
    {
      #region Methods

      /// <summary>
      /// Adds fixed entries ahead of the base environment entries, so they appear first in the
      /// reported list.
      /// </summary>
      protected override IEnumerable<EnvironmentEntry> GetEnvironmentEntries()
      {
        List<EnvironmentEntry> entries = new List<EnvironmentEntry>();
        Assembly entryAssembly = Assembly.GetEntryAssembly();

        entries.Add(new EnvironmentEntry("Description", "Command Line SDK"));

        if (entryAssembly != null)
        {
          entries.Add(new EnvironmentEntry("AssemblyCompany", AssemblyHelpers.GetProductComponent(entryAssembly)));
        }

        entries.AddRange(base.GetEnvironmentEntries());

        return entries;
      }

      #endregion
    }

    #endregion
  }
}
