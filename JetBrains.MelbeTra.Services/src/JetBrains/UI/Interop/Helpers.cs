using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// Window geometry in screen coordinates.
  /// </summary>
  public sealed class Helpers
  {
    private Helpers()
    {
    }

    /// <summary>
    /// Screen rectangle of the window; empty for a handle of no control of this process.
    /// </summary>
    public static Rectangle GetWindowRect(IntPtr hWnd)
    {
      RECT rect = new RECT();
      if (!Win32Declarations.GetWindowRect(hWnd, ref rect))
        return Rectangle.Empty;
      return Win32Declarations.RECTToRectangle(rect);
    }

    /// <summary>
    /// Screen position of the text caret of the focused control, when it is a text box; otherwise
    /// the mouse position stands for it.
    /// </summary>
    public static Point GetCaretScreenPosition()
    {
      TextBoxBase textBox = Control.FromHandle(Win32Declarations.GetFocus()) as TextBoxBase;
      if (textBox == null)
        return Cursor.Position;
      return textBox.PointToScreen(textBox.GetPositionFromCharIndex(textBox.SelectionStart));
    }
  }
}
