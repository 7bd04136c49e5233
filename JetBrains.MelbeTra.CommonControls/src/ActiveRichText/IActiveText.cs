/*
 * Contract for formatted text that can paint itself, compute its height for a given width, track
 * mouse movement, and return the anchor under a point.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public interface IActiveText
  {
    IColorScheme ColorScheme { get;set;}
    FormattedText Content { get; set;}
    void Paint( PaintEventArgs paintEventArgs );
    int CalculateHeight( Graphics graphics, int width );
    Font DefaultFont {get; set;}
    void NotifyMouseMove( MouseEventArgs mouseEventArgs );
    string GetAnchor( Point point );
  }
}
