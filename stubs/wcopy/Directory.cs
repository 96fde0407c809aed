// Stand-in for the Windows ACL check that wcopy's RequiresElevation makes: Mono has no
// Directory.GetAccessControl on Linux. Compiled into wcopy only; C# finds this class before
// System.IO.Directory from wcopy's namespace.
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Cyotek
{
  internal static class Directory
  {
    public static DirectoryInfo CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);

    public static bool Exists(string path) => System.IO.Directory.Exists(path);

    /// <summary>
    /// Returns one Allow rule for <see cref="FileSystemRights.Write"/> (to everyone) when a file can be
    /// created in the folder, and no rule otherwise.
    /// </summary>
    public static DirectorySecurity GetAccessControl(string path)
    {
      DirectorySecurity result = new DirectorySecurity();

      try
      {
        using (File.Create(Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp"), 1, FileOptions.DeleteOnClose))
        {
          result.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Write, AccessControlType.Allow));
        }
      }
      catch (UnauthorizedAccessException)
      {
        // not writable: no rule
      }
      catch (IOException)
      {
        // not writable: no rule
      }

      return result;
    }
  }
}
