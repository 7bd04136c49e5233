/*
 * Gutter painter that draws the overrides.gif resource image.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class OverridesMarkerPainter : GutterMarkerPainter
  {
    public OverridesMarkerPainter()
      : base( "overrides.gif" )
    {
    }
  }
}
