// Stand-in for the maker's IO and collection helpers.
using System;
using System.Collections.Generic;

namespace Cyotek.IO
{
  public static class File
  {
    /// <summary>Like <see cref="System.IO.File.Exists"/>, but false for a malformed path instead of throwing.</summary>
    public static bool Exists(string path)
    {
      try
      {
        return !string.IsNullOrEmpty(path) && System.IO.File.Exists(System.IO.Path.GetFullPath(path));
      }
      catch (ArgumentException)
      {
        return false;
      }
      catch (NotSupportedException)
      {
        return false;
      }
    }
  }

  public static class Path
  {
    /// <summary>Returns <paramref name="path"/> as an absolute path, resolving a relative one against <paramref name="basePath"/>.</summary>
    public static string GetAbsolutePath(string basePath, string path)
    {
      return System.IO.Path.GetFullPath(System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(basePath, path));
    }
  }
}

namespace Cyotek.Collections
{
  public class FilterCollection : List<string>
  {
    public FilterCollection()
    {
    }

    public FilterCollection(IEnumerable<string> items)
      : base(items ?? new string[0])
    {
    }
  }
}
