/*
 * Creates IControlListener objects for controls, and IsAvailable gives a yes or no answer for each
 * control.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public interface IControlListenerProvider
  {
    IControlListener CreateListener( Control control );
    bool IsAvailable( Control control );
  }
}
