/*
 * Holds a desired size and raises DesiredSizeChanged, passing the object itself and a size.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public delegate void PreferredSizeHandler(IPreferredSize iPreferredSize, Size size);

  public interface IPreferredSize
  {
    event PreferredSizeHandler DesiredSizeChanged;
    Size DesiredSize { get; set; }
  }
}
