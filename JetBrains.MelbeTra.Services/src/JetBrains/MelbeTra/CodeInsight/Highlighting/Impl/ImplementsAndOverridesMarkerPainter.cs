/*
 * Gutter painter that draws the overridesAndImplements.gif resource image.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class ImplementsAndOverridesMarkerPainter : GutterMarkerPainter
	{
    public ImplementsAndOverridesMarkerPainter()
      : base( "overridesAndImplements.gif" )
    {
    }
  }
}
