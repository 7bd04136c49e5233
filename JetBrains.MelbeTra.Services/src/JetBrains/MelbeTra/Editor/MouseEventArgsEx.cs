/*
 * Adds a settable IsHandled flag, false at first, to the standard mouse event data built by the
 * base constructor.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Editor
{
  public class MouseEventArgsEx: MouseEventArgs
  {
    private bool myIsHandled;

    public MouseEventArgsEx(MouseButtons mouseButtons, int clicks, int x, int y, int delta) : base(mouseButtons, clicks, x, y, delta)
    {
    }

    public bool IsHandled
    {
      get { return myIsHandled; }
      set { myIsHandled = value; }
    }
  }
}
