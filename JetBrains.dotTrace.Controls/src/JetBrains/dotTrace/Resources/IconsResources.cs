/*
 * Hands the profiler views their images, cursor and icon through static properties. Every Image
 * property returns the same shared 16-by-16 bitmap, so disposing or drawing on it through one
 * caller changes it for all the others. UpImage and DownImage instead build a fresh three-image
 * list on each read, and FindFunctionIcon reads a new Icon from an embedded resource stream on
 * each read.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.dotTrace.Resources
{
  /// <summary>
  /// The profiler views' images. None is in the code base: each is a blank (transparent) placeholder of its size; the
  /// legend buttons' lists hold three (hot, normal, pressed).
  /// </summary>
  public class IconsResources
  {
    /// <summary>
    /// Created once by the static initializer; a Bitmap made this way is 32-bit ARGB with every
    /// pixel zero, so it draws as fully transparent.
    /// </summary>
    private static readonly Image ourBlankImage = new Bitmap(16, 16);

    private IconsResources()
    {
    }

    public static Image ClockImage { get { return ourBlankImage; } }
    public static Image DownArrowImage { get { return ourBlankImage; } }
    public static Image DownArrowAndClockImage { get { return ourBlankImage; } }
    public static Image UpArrowImage { get { return ourBlankImage; } }
    public static Image RootNodeImage { get { return ourBlankImage; } }
    public static Image RootTabPageImage { get { return ourBlankImage; } }
    public static Image MergedTabPageImage { get { return ourBlankImage; } }
    public static Image NotMergedTabPageImage { get { return ourBlankImage; } }
    public static Image ByThreadsImage { get { return ourBlankImage; } }
    public static Image AllThreadsImage { get { return ourBlankImage; } }
    public static Image BackTracesImage { get { return ourBlankImage; } }
    public static Image PlainViewImage { get { return ourBlankImage; } }
    public static Image HotSpotsImage { get { return ourBlankImage; } }
    public static Image MethodImage { get { return ourBlankImage; } }
    public static Image ClassImage { get { return ourBlankImage; } }
    public static Image NamespaceImage { get { return ourBlankImage; } }

    /// <summary>
    /// Each read builds a new ImageList, so every caller owns its own list and two reads never
    /// share one.
    /// </summary>
    public static ImageList UpImage { get { return CreateButtonImages(); } }
    public static ImageList DownImage { get { return CreateButtonImages(); } }

    public static Cursor HandCursor { get { return Cursors.Hand; } }

    public static Icon FindFunctionIcon
    {
      // The resource is looked up by its full manifest name on every read, and
      // GetManifestResourceStream gives null when no resource of that name is embedded.
      get { return new Icon(typeof (IconsResources).Assembly.GetManifestResourceStream("JetBrains.dotTrace.Resources.blank.ico")); }
    }

    private static ImageList CreateButtonImages()
    {
      ImageList images = new ImageList();
      images.ImageSize = new Size(16, 16);
      // This gives three images at indexes 0 to 2, each a new transparent bitmap that matches the
      // list's 16-by-16 size.
      for (int i = 0; i < 3; i++)
        images.Images.Add(new Bitmap(16, 16));
      return images;
    }
  }
}
