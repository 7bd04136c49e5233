/*
 * Maps a color name to a Color used when drawing.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public interface IColorScheme
  {
    Color GetColor( string name );
  }
}
