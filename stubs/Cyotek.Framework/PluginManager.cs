// Stand-in for the maker's add-in loader: resolves and loads assemblies from the added folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Cyotek
{
  public static class PluginManager
  {
    private static readonly List<string> _paths = new List<string>();

    private static List<Assembly> _assemblies;

    private static bool _resolverInitialized;

    /// <summary>The add-in assemblies found in the added folders, loaded on first use.</summary>
    public static IList<Assembly> Assemblies
    {
      get
      {
        if (_assemblies == null)
        {
          _assemblies = new List<Assembly>();

          foreach (string fileName in _paths.Where(Directory.Exists).SelectMany(path => Directory.GetFiles(path, "*.dll")))
          {
            try
            {
              _assemblies.Add(Assembly.LoadFrom(fileName));
            }
            catch (BadImageFormatException)
            {
              // not a managed assembly
            }
          }
        }

        return _assemblies;
      }
    }

    public static void AddAssemblyPath(string path)
    {
      if (!Path.IsPathRooted(path))
      {
        path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
      }

      if (!_paths.Contains(path, StringComparer.OrdinalIgnoreCase))
      {
        _paths.Add(path);
        _assemblies = null;
      }
    }

    public static void InitializeAssemblyResolver()
    {
      if (!_resolverInitialized)
      {
        _resolverInitialized = true;
        AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
      }
    }

    private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
    {
      string fileName = _paths.Select(path => Path.Combine(path, new AssemblyName(args.Name).Name + ".dll")).FirstOrDefault(File.Exists);

      return fileName != null ? Assembly.LoadFrom(fileName) : null;
    }
  }
}
