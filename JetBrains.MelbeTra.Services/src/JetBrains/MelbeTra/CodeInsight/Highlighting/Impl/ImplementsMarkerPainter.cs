/*
 * Gutter painter that draws the implements.gif resource image.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class ImplementsMarkerPainter : GutterMarkerPainter
  {
    public ImplementsMarkerPainter()
      : base( "implements.gif" )
    {
    }
  }
}
