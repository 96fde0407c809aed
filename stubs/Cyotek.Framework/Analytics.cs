// Stand-in for the maker's telemetry client. It keeps counters in memory and sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyotek.Analytics.Client
{
  public interface IMetricsContext
  {
    IEnumerable<Counter> Counters { get; }

    IEnumerable<Gauge> Gauges { get; }

    bool TryGetCounter(string name, out Counter counter);
  }

  public class MetricValueData<T>
  {
    public string Name { get; set; }

    public T Value { get; set; }
  }

  public sealed class CounterItem
  {
    public long Count { get; set; }

    public string Item { get; set; }
  }

  public sealed class CounterValue
  {
    public CounterItem[] Items { get; set; } = new CounterItem[0];
  }

  public sealed class Counter : MetricValueData<CounterValue>
  {
  }

  public sealed class Gauge : MetricValueData<double>
  {
  }

  public sealed class EnvironmentEntry
  {
    public EnvironmentEntry(string name, string value)
    {
      this.Name = name;
      this.Value = value;
    }

    public string Name { get; }

    public string Value { get; }
  }

  public class Journal : IMetricsContext
  {
    private readonly List<Counter> _counters = new List<Counter>();

    private readonly List<Gauge> _gauges = new List<Gauge>();

    public static Journal Current { get; private set; }

    public string ApplicationId { get; private set; }

    public string CompanyName { get; private set; }

    public IEnumerable<Counter> Counters => _counters;

    public IEnumerable<Gauge> Gauges => _gauges;

    public bool IsEnabled { get; set; }

    public bool IsTransportDisabled { get; set; }

    public bool ThrowExceptionIfTransportAgentNotFound { get; set; }

    public string Version { get; private set; }

    public void IncrementCounter(string category, string name)
    {
      Counter counter;

      if (!this.TryGetCounter(category, out counter))
      {
        counter = new Counter { Name = category, Value = new CounterValue() };
        _counters.Add(counter);
      }

      CounterItem item = counter.Value.Items.FirstOrDefault(i => i.Item == name);

      if (item == null)
      {
        item = new CounterItem { Item = name };
        counter.Value.Items = counter.Value.Items.Concat(new[] { item }).ToArray();
      }

      item.Count++;
    }

    public void Initialize(string companyName, string applicationId, string version)
    {
      this.CompanyName = companyName;
      this.ApplicationId = applicationId;
      this.Version = version;
      Current = this;
    }

    /// <summary>Nothing is sent or stored: the session's counters are simply cleared.</summary>
    public void SaveSession(bool includeEnvironment, bool clear, bool send)
    {
      if (clear)
      {
        _counters.Clear();
        _gauges.Clear();
      }
    }

    public bool TryGetCounter(string name, out Counter counter)
    {
      counter = _counters.FirstOrDefault(c => c.Name == name);

      return counter != null;
    }
  }

  public class DesktopJournal : Journal
  {
    protected virtual IEnumerable<EnvironmentEntry> GetEnvironmentEntries()
    {
      yield return new EnvironmentEntry("OSVersion", Environment.OSVersion.VersionString);
      yield return new EnvironmentEntry("CLRVersion", Environment.Version.ToString());
    }
  }
}
