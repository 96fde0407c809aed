// Stand-in: the program hides its own strings behind these accessors. None is decoded here;
// each id comes back as the token "#" + id.
namespace Cyotek
{
  public static class LocalizedText
  {
    public static string ky(int id)
    {
      return "#" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
  }

  public static class StringTable
  {
    public static string GetString(int id)
    {
      return LocalizedText.ky(id);
    }
  }

  public static class StringResources
  {
    public static string GetString(int id)
    {
      return LocalizedText.ky(id);
    }
  }
}
