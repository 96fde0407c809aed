// Stand-in for the maker's byte-size formatter.
using System;
using System.Globalization;

namespace Cyotek
{
  public enum ByteUnit
  {
    Automatic = 0,
    Byte,
    Kilobyte,
    Megabyte,
    Gigabyte,
    Terabyte
  }

  public struct FileSize
  {
    private static readonly string[] _suffixes = { "bytes", "KB", "MB", "GB", "TB" };

    private readonly long _bytes;

    public FileSize(long bytes)
    {
      _bytes = bytes;
    }

    public override string ToString() => this.ToString(ByteUnit.Automatic);

    public string ToString(ByteUnit unit)
    {
      int power = unit == ByteUnit.Automatic ? 0 : (int)unit - 1;

      if (unit == ByteUnit.Automatic)
      {
        while (power < _suffixes.Length - 1 && Math.Abs(_bytes) >= Math.Pow(1024, power + 1))
        {
          power++;
        }
      }

      return power == 0
        ? _bytes.ToString("N0", CultureInfo.CurrentCulture) + " " + _suffixes[0]
        : (_bytes / Math.Pow(1024, power)).ToString("N2", CultureInfo.CurrentCulture) + " " + _suffixes[power];
    }
  }
}
