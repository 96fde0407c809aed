using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Cyotek.WebCopy.LinkCheckerClient.Properties
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  internal class Resources
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager Manager
    {
      get
      {
        if(resourceMan == null)
        {
          resourceMan = new ResourceManager(StringResources.GetString(22632), typeof(Resources).Assembly);
        }

        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get => resourceCulture;
      set => resourceCulture = value;
    }

    internal static Bitmap LinkBitmap1 => (Bitmap)Manager.GetObject(StringResources.GetString(22705), resourceCulture);

    internal static Bitmap LinkBitmap2 => (Bitmap)Manager.GetObject(StringResources.GetString(22810), resourceCulture);

    internal static Bitmap LinkBitmap3 => (Bitmap)Manager.GetObject(StringResources.GetString(22788), resourceCulture);

    internal static Bitmap LinkBitmap4 => (Bitmap)Manager.GetObject(StringResources.GetString(22787), resourceCulture);

    internal static Bitmap LinkBitmap5 => (Bitmap)Manager.GetObject(StringResources.GetString(22829), resourceCulture);

    internal static Bitmap LinkBitmap6 => (Bitmap)Manager.GetObject(StringResources.GetString(22978), resourceCulture);

    internal static Bitmap LinkBitmap7 => (Bitmap)Manager.GetObject(StringResources.GetString(22937), resourceCulture);

    internal static Bitmap LinkBitmap8 => (Bitmap)Manager.GetObject(StringResources.GetString(22921), resourceCulture);

    internal static Bitmap LinkBitmap9 => (Bitmap)Manager.GetObject(StringResources.GetString(22914), resourceCulture);

    internal static Bitmap LinkBitmap10 => (Bitmap)Manager.GetObject(StringResources.GetString(22961), resourceCulture);
  }
}
