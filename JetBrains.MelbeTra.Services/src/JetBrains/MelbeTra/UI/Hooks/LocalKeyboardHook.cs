/*
 * Turns thread keyboard hook calls into key events for the registered handlers, taking the virtual
 * key from wParam.
 */
using System.Windows.Forms;
using IntPtr = System.IntPtr;

namespace JetBrains.MelbeTra.UI.Hooks {
  public class LocalKeyboardHook : LocalWindowsHook {
    private const int TRANISITION_STATE_BIT = unchecked((int) 0x80000000);

    #region Constructors

    public LocalKeyboardHook()
      : base(HookType.WH_KEYBOARD) {
    }

    #endregion

    #region Protected methods

    protected override void OnHookInvoked(HookEventArgs e) {
      Keys keyData = (Keys) (int) e.wParam;
      int lParamFlags = (int) e.lParam;
      
      KeyEventArgs args = new KeyEventArgs(keyData);
      // Bit 31 of lParam, the transition state, is set when the key is being released, so those
      // calls become KeyUp and the rest KeyDown.
      if ((lParamFlags & TRANISITION_STATE_BIT) == TRANISITION_STATE_BIT) {
        foreach (IInputEventHandler handler in myEventHandlers)
          handler.KeyUp   (this, args);
      } else
      {
        foreach (IInputEventHandler handler in myEventHandlers)
          handler.KeyDown (this, args);
      }
    }

    #endregion
  }
}
