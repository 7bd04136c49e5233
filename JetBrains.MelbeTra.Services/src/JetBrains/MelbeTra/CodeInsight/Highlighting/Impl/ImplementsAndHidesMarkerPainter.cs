/*
 * Gutter painter that draws the hidesAndImplements.gif resource image.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class ImplementsAndHidesMarkerPainter : GutterMarkerPainter
  {
    public ImplementsAndHidesMarkerPainter()
      : base( "hidesAndImplements.gif" )
    {
    }
  }
}
