/*
 * Gutter painter that draws the hides.gif resource image.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class HidesMarkerPainter : GutterMarkerPainter
  {
    public HidesMarkerPainter()
      : base( "hides.gif" )
    {
    }
  }
}
