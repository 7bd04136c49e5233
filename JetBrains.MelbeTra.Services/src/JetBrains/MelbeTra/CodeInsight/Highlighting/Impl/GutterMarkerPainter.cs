/*
 * Draws one resource image, loaded once in the constructor, into the given gutter rectangle and
 * ignores both colors. Subclasses only choose the image name.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public abstract class GutterMarkerPainter : ICustomMarkerPainter
  {
    private Image myImage;

    public GutterMarkerPainter( string imageName )
    {
      myImage = Resources.ResourceLoader.GetImage(imageName);
    }

    public void Paint( Graphics g, Rectangle rect, Color foregroundColor, Color backgroundColor )
    {
      g.DrawImage( myImage, rect );
    }
  }
}
