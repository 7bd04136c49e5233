using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Src.Controls.StripEx
{
  /// <summary>
  /// Toolstrip that can pass the activating mouse click on to its items instead of swallowing it.
  /// </summary>
  public class ToolStripEx : ToolStrip
  {
    private static class NativeConstants
    {
      public const uint WM_MOUSEACTIVATE = 0x0021;

      public const uint MA_ACTIVATE = 1;
      public const uint MA_ACTIVATEANDEAT = 2;
      public const uint MA_NOACTIVATE = 3;
      public const uint MA_NOACTIVATEANDEAT = 4;
    }

    private bool myClickThrough;

    /// <summary>
    /// Not selectable, so it never takes keyboard focus.
    /// </summary>
    public ToolStripEx()
    {
      // This is workaround for Idea vs Alt+Tab behaviour.
      SetStyle(ControlStyles.Selectable, false);
    }

    public bool ClickThrough
    {
      get { return myClickThrough; }
      set { myClickThrough = value; }
    }

    /// <summary>
    /// Runs the base handler first, then only rewrites the result it chose; other messages are
    /// untouched.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);

      // The window is still activated when clicked,
      // but doesn't eat the mouse message (WM_LBUTTONDOWN, WM_LBUTTONUP)
      // So designer clicks will go through

      if (myClickThrough && m.Msg == NativeConstants.WM_MOUSEACTIVATE && m.Result == (System.IntPtr)NativeConstants.MA_ACTIVATEANDEAT)
        m.Result = (System.IntPtr)NativeConstants.MA_ACTIVATE;
    }
  }
}
