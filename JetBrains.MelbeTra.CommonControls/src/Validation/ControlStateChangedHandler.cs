/*
 * Callback that receives the IControlListener raising a control state change.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public delegate void ControlStateChangedHandler(IControlListener controlListener);
}
