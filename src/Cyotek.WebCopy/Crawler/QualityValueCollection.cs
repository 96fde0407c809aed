using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Cyotek.Web.Crawler
{
  /// <summary>A value of a quality-value list such as Accept-Language: "en-GB" or "en;q=0.8".</summary>
  public class QualityValue
  {
    public QualityValue(string value, double quality)
    {
      this.Value = value;
      this.Quality = quality;
    }

    /// <summary>From 0 to 1; 1 when not given.</summary>
    public double Quality { get; }

    public string Value { get; }

    public override string ToString() => this.Quality >= 1 ? this.Value : this.Value + ";q=" + this.Quality.ToString("0.###", CultureInfo.InvariantCulture);
  }

  /// <summary>A quality-value list, such as the value of an Accept-Language header.</summary>
  public class QualityValueCollection : Collection<QualityValue>
  {
    /// <summary>Parses a list like "en-GB, en;q=0.8"; false for an empty or malformed list.</summary>
    public static bool TryParse(string value, out QualityValueCollection result)
    {
      result = new QualityValueCollection();

      foreach (string part in (value ?? string.Empty).Split(',').Select(p => p.Trim()).Where(p => p.Length != 0))
      {
        string[] fields = part.Split(';').Select(f => f.Trim()).ToArray();
        double quality = 1;

        if (fields[0].Length == 0 || fields.Length > 2 || (fields.Length == 2 && !(fields[1].StartsWith("q=", StringComparison.OrdinalIgnoreCase) && double.TryParse(fields[1].Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out quality) && quality >= 0 && quality <= 1)))
        {
          result = null;
          break;
        }

        result.Add(new QualityValue(fields[0], quality));
      }

      return result != null && result.Count != 0;
    }

    public override string ToString() => string.Join(", ", this.Select(v => v.ToString()));
  }
}
