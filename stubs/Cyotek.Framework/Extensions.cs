// Stand-in for the maker's extension-method library.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;

namespace Cyotek
{
  public static class ExtensionMethods
  {
    public static bool Between(this int value, int minimum, int maximum)
    {
      return value >= minimum && value <= maximum;
    }

    public static bool EndsWith(this string value, char c)
    {
      return value.Length != 0 && value[value.Length - 1] == c;
    }

    /// <summary>Returns the text of the value's <see cref="DescriptionAttribute"/>, or its name.</summary>
    public static string GetEnumDescription(this Enum value)
    {
      FieldInfo field = value.GetType().GetField(value.ToString());
      DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));

      return attribute?.Description ?? value.ToString();
    }

    /// <summary>Formats a time span as its largest units, e.g. "1 hour, 2 minutes" or "3 seconds".</summary>
    public static string ToUnitString(this TimeSpan value)
    {
      StringBuilder sb = new StringBuilder();

      AppendUnit(sb, value.Days, "day");
      AppendUnit(sb, value.Hours, "hour");
      AppendUnit(sb, value.Minutes, "minute");
      AppendUnit(sb, value.Seconds, "second");

      if (sb.Length == 0)
      {
        AppendUnit(sb, Math.Max(0, value.Milliseconds), "millisecond");
      }

      return sb.Length == 0 ? "0 seconds" : sb.ToString();
    }

    /// <summary>Writes the text to the stream as UTF-8.</summary>
    public static void Write(this Stream stream, string value)
    {
      byte[] buffer = new UTF8Encoding(false).GetBytes(value);

      stream.Write(buffer, 0, buffer.Length);
      stream.Flush();
    }

    private static void AppendUnit(StringBuilder sb, int value, string unit)
    {
      if (value > 0)
      {
        sb.Append(sb.Length == 0 ? string.Empty : ", ").Append(value).Append(' ').Append(unit).Append(value == 1 ? string.Empty : "s");
      }
    }
  }
}
