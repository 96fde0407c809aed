// Stand-in for the maker's assembly helpers: reads the standard assembly attributes.
using System;
using System.IO;
using System.Reflection;

namespace Cyotek
{
  public static class AssemblyHelpers
  {
    public static string GetCompanyName(Assembly assembly)
    {
      return GetAttribute<AssemblyCompanyAttribute>(assembly)?.Company ?? assembly?.GetName().Name;
    }

    public static Version GetFileVersion(Assembly assembly)
    {
      return ParseVersion(GetAttribute<AssemblyFileVersionAttribute>(assembly)?.Version) ?? assembly.GetName().Version;
    }

    public static string GetProductCode(Assembly assembly)
    {
      return assembly.GetName().Name.ToLowerInvariant();
    }

    public static string GetProductComponent(Assembly assembly)
    {
      return GetAttribute<AssemblyTitleAttribute>(assembly)?.Title ?? assembly.GetName().Name;
    }

    public static string GetProductName()
    {
      Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();

      return GetAttribute<AssemblyProductAttribute>(assembly)?.Product ?? Path.GetFileNameWithoutExtension(assembly.Location);
    }

    /// <summary>Returns <c>null</c> when the assembly has no product version.</summary>
    public static Version GetProductVersion(Assembly assembly)
    {
      return ParseVersion(GetAttribute<AssemblyInformationalVersionAttribute>(assembly)?.InformationalVersion);
    }

    private static T GetAttribute<T>(Assembly assembly) where T : Attribute
    {
      return assembly == null ? null : (T)Attribute.GetCustomAttribute(assembly, typeof(T));
    }

    private static Version ParseVersion(string value)
    {
      value = value?.Split('+', '-')[0];

      return Version.TryParse(value, out Version version) ? version : null;
    }
  }
}
