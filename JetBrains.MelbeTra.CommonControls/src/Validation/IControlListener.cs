/*
 * Exposes a Control and a ControlStateChanged event whose handlers receive an IControlListener.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public interface IControlListener
  {
    Control Control { get;}

    // Change event handler
    event ControlStateChangedHandler ControlStateChanged;
  }
}
