// Stand-in for the maker's settings library: values kept under a registry key
// (Mono keeps HKCU in ~/.mono/registry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace Cyotek
{
  public abstract class SettingsKey
  {
    public static SettingsKey DefaultSettings { get; set; }

    public abstract string GetString(string name, string defaultValue);

    public abstract void SetString(string name, string value);

    public bool GetBoolean(string name, bool defaultValue)
    {
      return bool.TryParse(this.GetString(name, null), out bool value) ? value : defaultValue;
    }

    public int GetInt32(string name, int defaultValue)
    {
      return int.TryParse(this.GetString(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
    }

    public void SetValue(string name, object value)
    {
      this.SetString(name, Convert.ToString(value, CultureInfo.InvariantCulture));
    }
  }

  public class RegistrySettingsKey : SettingsKey
  {
    private readonly string _path;

    public RegistrySettingsKey()
      : this(@"Software\" + AssemblyHelpers.GetCompanyName(Assembly.GetEntryAssembly()) + @"\" + AssemblyHelpers.GetProductName())
    {
    }

    public RegistrySettingsKey(string path)
    {
      _path = path;
    }

    public override string GetString(string name, string defaultValue)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_path))
      {
        return key?.GetValue(name) as string ?? defaultValue;
      }
    }

    public override void SetString(string name, string value)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_path))
      {
        if (value == null)
        {
          key.DeleteValue(name, false);
        }
        else
        {
          key.SetValue(name, value);
        }
      }
    }
  }

  /// <summary>
  /// A list of strings, newest first, capped at <see cref="Maximum"/> and kept in the default settings.
  /// </summary>
  public class MostRecentlyUsed : IEnumerable<string>
  {
    private readonly List<string> _items;

    private readonly string _name;

    public MostRecentlyUsed(string name)
      : this(name, 10)
    {
    }

    public MostRecentlyUsed(string name, int maximum)
    {
      _name = name;
      this.Maximum = maximum;
      _items = (SettingsKey.DefaultSettings?.GetString(name, null) ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    public event EventHandler Changed;

    public int Count => _items.Count;

    public int Maximum { get; }

    public string this[int index] => _items[index];

    public void Add(string value)
    {
      if (!string.IsNullOrWhiteSpace(value))
      {
        _items.RemoveAll(item => string.Equals(item, value, StringComparison.OrdinalIgnoreCase));
        _items.Insert(0, value);
        if (_items.Count > this.Maximum)
        {
          _items.RemoveRange(this.Maximum, _items.Count - this.Maximum);
        }
        this.Save();
      }
    }

    public void Remove(string value)
    {
      _items.RemoveAll(item => string.Equals(item, value, StringComparison.OrdinalIgnoreCase));
      this.Save();
    }

    public void Clear()
    {
      _items.Clear();
      this.Save();
    }

    public IEnumerator<string> GetEnumerator() => _items.ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    private void Save()
    {
      SettingsKey.DefaultSettings?.SetString(_name, string.Join("\n", _items));
      this.Changed?.Invoke(this, EventArgs.Empty);
    }
  }
}
