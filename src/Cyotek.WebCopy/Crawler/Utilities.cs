/*
 * Reads address lists and cookie files, builds a user-agent string, and writes a cookie container
 * back to a cookie file. UriListParser keeps only lines that parse as absolute addresses.
 * NetscapeCookieParser.Read and Write use the same seven tab-separated columns, so a file that
 * Write produces can be read back by Read. GetCookies gets at every cookie in a container by
 * reflection, and Write is built on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Cyotek.Web.Crawler
{
  /// <summary>Reads a list of addresses, one a line; blank lines and lines starting with '#' are passed over.</summary>
  public class UriListParser
  {
    public List<Uri> Items { get; } = new List<Uri>();

    /// <summary>
    /// Parse appends to Items and never clears it, so a second call adds to the first list. Each
    /// line is trimmed before the '#' test, so indented comment lines are skipped too. Lines that
    /// are not absolute addresses are dropped without an error.
    /// </summary>
    public void Parse(string fileName)
    {
      foreach (string line in File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length != 0 && l[0] != '#'))
      {
        Uri uri = UriHelpers.CreateUri(line);

        if (uri != null)
        {
          this.Items.Add(uri);
        }
      }
    }
  }

  public static class UserAgentBuilder
  {
    /// <summary>Returns a user agent naming the assembly and its version, e.g. "Cyotek.Framework/1.0.0.0 (Unix 6.1)".</summary>
    public static string GetUserAgent(Assembly assembly)
    {
      AssemblyName name = assembly.GetName();

      // Formatting uses the invariant culture, so the version separators do not change with the
      // user's locale. The text in brackets is the OSVersion platform enum name followed by its
      // version number.
      return string.Format(CultureInfo.InvariantCulture, "{0}/{1} ({2} {3})", name.Name, name.Version, Environment.OSVersion.Platform, Environment.OSVersion.Version);
    }
  }

  /// <summary>Reads and writes cookies in the Netscape cookies.txt format.</summary>
  public class NetscapeCookieParser
  {
    private const string HttpOnlyPrefix = "#HttpOnly_";

    public static NetscapeCookieParser Default { get; } = new NetscapeCookieParser();

    /// <summary>Returns every cookie the container holds.</summary>
    public static IEnumerable<Cookie> GetCookies(CookieContainer container)
    {
      // Reflection picks the first non-public instance field whose type is an IDictionary. First
      // throws InvalidOperationException when no such field exists.
      FieldInfo field = typeof(CookieContainer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => typeof(IDictionary).IsAssignableFrom(f.FieldType));
      IDictionary domains = (IDictionary)field.GetValue(container);

      // The domain values are copied with ToList before the loop. Each value is a path list, and
      // its Values property yields CookieCollection objects. The method is lazy: this runs only
      // when the caller starts enumerating.
      foreach (object pathList in domains.Values.Cast<object>().ToList())
      {
        IEnumerable values = (IEnumerable)pathList.GetType().GetProperty("Values", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(pathList);

        foreach (CookieCollection cookies in values)
        {
          foreach (Cookie cookie in cookies)
          {
            yield return cookie;
          }
        }
      }
    }

    /// <summary>
    /// Read is lazy, so the file is opened only when enumeration begins, and a missing file throws
    /// at that point.
    /// </summary>
    public IEnumerable<Cookie> Read(string fileName, bool discardSessionCookies)
    {
      foreach (string line in File.ReadAllLines(fileName))
      {
        // An HttpOnly line would otherwise look like a comment. Stripping the prefix before the
        // split leaves the domain in column 0.
        bool httpOnly = line.StartsWith(HttpOnlyPrefix, StringComparison.Ordinal);
        string[] parts = (httpOnly ? line.Substring(HttpOnlyPrefix.Length) : line).Split('\t');

        // Lines with fewer than seven columns and '#' comment lines are skipped. Columns used: 0
        // domain, 2 path, 3 secure, 4 expiry, 5 name, 6 value; column 1 is ignored on read.
        if (parts.Length >= 7 && !parts[0].StartsWith("#", StringComparison.Ordinal))
        {
          // An expiry of 0 marks a session cookie. A non-numeric expiry column throws
          // FormatException.
          long expires = long.Parse(parts[4], CultureInfo.InvariantCulture);

          if (expires != 0 || !discardSessionCookies)
          {
            // The arguments are name, value, path and domain. A non-zero expiry is seconds after
            // the Unix epoch (86400 is one day after it), converted to local time.
            yield return new Cookie(parts[5], parts[6], parts[2], parts[0])
            {
              Secure = string.Equals(parts[3], "TRUE", StringComparison.OrdinalIgnoreCase),
              HttpOnly = httpOnly,
              Expires = expires == 0 ? DateTime.MinValue : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(expires).ToLocalTime()
            };
          }
        }
      }
    }

    public void Write(CookieContainer container, string fileName)
    {
      using (StreamWriter writer = new StreamWriter(fileName))
      {
        writer.WriteLine("# Netscape HTTP Cookie File");

        foreach (Cookie cookie in GetCookies(container))
        {
          // This is the inverse of Read: MinValue is written as 0, and any other time becomes
          // whole seconds since the Unix epoch, truncated by the cast.
          long expires = cookie.Expires == DateTime.MinValue ? 0 : (long)(cookie.Expires.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

          // Column 1 is "TRUE" only for domains that begin with '.'. The HttpOnly prefix is glued
          // to the domain column, which is where Read looks for it.
          writer.WriteLine(string.Join("\t", (cookie.HttpOnly ? HttpOnlyPrefix : string.Empty) + cookie.Domain, cookie.Domain.StartsWith(".", StringComparison.Ordinal) ? "TRUE" : "FALSE", cookie.Path, cookie.Secure ? "TRUE" : "FALSE", expires.ToString(CultureInfo.InvariantCulture), cookie.Name, cookie.Value));
        }
      }
    }
  }
}
