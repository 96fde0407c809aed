// Stand-in for the maker's resource cache: writes an embedded resource to a file once.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Cyotek
{
  public class ResourceCache
  {
    private readonly Assembly _assembly;

    public ResourceCache(Type type)
    {
      _assembly = type.Assembly;
    }

    /// <summary>
    /// Returns the path of a file holding the embedded resource with the given name (or ending in
    /// "." + name), or <c>null</c> when the assembly has no such resource.
    /// </summary>
    public string GetBinaryFile(string name)
    {
      string resourceName = _assembly.GetManifestResourceNames().FirstOrDefault(n => n == name || n.EndsWith("." + name, StringComparison.Ordinal));
      string result = null;

      if (resourceName != null)
      {
        string folder = Path.Combine(Path.GetTempPath(), _assembly.GetName().Name + "-" + _assembly.GetName().Version);

        result = Path.Combine(folder, resourceName.TrimStart('#'));

        if (!File.Exists(result))
        {
          Directory.CreateDirectory(folder);

          using (Stream input = _assembly.GetManifestResourceStream(resourceName))
          using (Stream output = File.Create(result))
          {
            input.CopyTo(output);
          }
        }
      }

      return result;
    }
  }
}
