using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// The window calls the UI code makes, done through Windows Forms on the controls of this
  /// process, so that they work wherever Windows Forms runs. A handle that belongs to no control
  /// of this process is treated as no window.
  /// </summary>
  public sealed class Win32Declarations
  {
    private Win32Declarations()
    {
    }

    public delegate bool EnumThreadWindowsCallback(IntPtr hWnd, IntPtr lParam);

    public const int SM_CXDRAG = 68;
    public const int SM_CYDRAG = 69;

    public const int AW_HOR_POSITIVE = 0x00000001;
    public const int AW_HOR_NEGATIVE = 0x00000002;
    public const int AW_VER_POSITIVE = 0x00000004;
    public const int AW_VER_NEGATIVE = 0x00000008;
    public const int AW_HIDE = 0x00010000;
    public const int AW_ACTIVATE = 0x00020000;
    public const int AW_SLIDE = 0x00040000;

    /// <summary>
    /// The drag threshold: SM_CXDRAG and SM_CYDRAG give the size of the rectangle the mouse may
    /// move in before a drag starts; other metrics are not kept and give 0.
    /// </summary>
    public static int GetSystemMetrics(int index)
    {
      if (index == SM_CXDRAG)
        return SystemInformation.DragSize.Width;
      if (index == SM_CYDRAG)
        return SystemInformation.DragSize.Height;
      return 0;
    }

    /// <summary>
    /// Makes the control a child of the parent control, or a window of its own with a zero
    /// parent. Answers the handle of the parent before. A tab control holds only tab pages as its
    /// controls; another control goes into its window alone (as a native window would, where
    /// Windows Forms lets the window be moved so), keeping no parent control.
    /// </summary>
    public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
    {
      Control control = Control.FromHandle(hWndChild);
      if (control == null)
        return IntPtr.Zero;
      IntPtr before = control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
      Control parent = Control.FromHandle(hWndNewParent);
      if (parent is TabControl && !(control is TabPage) && ourSetWindowParent != null)
        ourSetWindowParent.Invoke(null, new object[] {hWndChild, hWndNewParent});
      else
        control.Parent = parent;
      return before;
    }

    private static readonly System.Reflection.MethodInfo ourSetWindowParent = typeof (Control).Assembly.GetType("System.Windows.Forms.XplatUI") == null ? null :
      typeof (Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("SetParent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

    public static bool IsWindowVisible(IntPtr hWnd)
    {
      Control control = Control.FromHandle(hWnd);
      return control != null && control.Visible;
    }

    /// <summary>
    /// The active form of this process, or zero when another program is active.
    /// </summary>
    public static IntPtr GetForegroundWindow()
    {
      Form form = Form.ActiveForm;
      return form == null ? IntPtr.Zero : form.Handle;
    }

    /// <summary>
    /// For a window of this process: this process's id, and the id of the calling thread when the
    /// window belongs to it. Zero for any other window.
    /// </summary>
    public static int GetWindowThreadProcessId(IntPtr hWnd, ref int processId)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
      {
        processId = 0;
        return 0;
      }
      processId = System.Diagnostics.Process.GetCurrentProcess().Id;
      return control.InvokeRequired ? 0 : AppDomain.GetCurrentThreadId();
    }

    /// <summary>
    /// The innermost visible control of this process under the screen point, topmost form first.
    /// </summary>
    public static IntPtr WindowFromPoint(POINTAPI point)
    {
      Point screen = new Point(point.x, point.y);
      foreach (Form form in new ArrayList(Application.OpenForms))
      {
        if (!form.Visible || !form.Bounds.Contains(screen))
          continue;
        Control control = form;
        Control child = control.GetChildAtPoint(control.PointToClient(screen));
        while (child != null && child.Visible)
        {
          control = child;
          child = control.GetChildAtPoint(control.PointToClient(screen));
        }
        return control.Handle;
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Moves and sizes the control as the SWP_ flags allow; an insert-after of zero brings it to the
    /// front unless SWP_NOZORDER is given, and a form is activated unless SWP_NOACTIVATE is.
    /// </summary>
    public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      BoundsSpecified specified = BoundsSpecified.None;
      if ((flags & Win32Constants.SWP_NOMOVE) == 0)
        specified |= BoundsSpecified.Location;
      if ((flags & Win32Constants.SWP_NOSIZE) == 0)
        specified |= BoundsSpecified.Size;
      control.SetBounds(x, y, cx, cy, specified);
      if ((flags & Win32Constants.SWP_NOZORDER) == 0 && hWndInsertAfter == IntPtr.Zero)
        control.BringToFront();
      Form form = control as Form;
      if (form != null && (flags & Win32Constants.SWP_NOACTIVATE) == 0)
        form.Activate();
      return true;
    }

    public static bool AnimateWindow(IntPtr hWnd, IntPtr time, IntPtr flags)
    {
      return AnimateWindow(hWnd, time.ToInt32(), flags);
    }

    /// <summary>
    /// Shows the control (and activates it with AW_ACTIVATE) or hides it with AW_HIDE; the
    /// slide and direction flags only shape how it appears, so it appears at once.
    /// </summary>
    public static bool AnimateWindow(IntPtr hWnd, int time, IntPtr flags)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      int value = flags.ToInt32();
      control.Visible = (value & AW_HIDE) == 0;
      if (control.Visible && (value & AW_ACTIVATE) != 0)
        control.Focus();
      return true;
    }

    public static uint LOWORD(uint value)
    {
      return value & 0xFFFF;
    }

    public static uint HIWORD(uint value)
    {
      return (value >> 16) & 0xFFFF;
    }

    public static Color ColorFromCOLORREF(uint colorref)
    {
      return Color.FromArgb((int) (colorref & 0xFF), (int) ((colorref >> 8) & 0xFF), (int) ((colorref >> 16) & 0xFF));
    }

    public static Rectangle RECTToRectangle(RECT rect)
    {
      return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
    }

    public static RECT RectangleToRECT(Rectangle rectangle)
    {
      RECT rect = new RECT();
      rect.left = rectangle.Left;
      rect.top = rectangle.Top;
      rect.right = rectangle.Right;
      rect.bottom = rectangle.Bottom;
      return rect;
    }

    /// <summary>
    /// The handle of the control that has the keyboard focus, or zero.
    /// </summary>
    public static IntPtr GetFocus()
    {
      foreach (Form form in Application.OpenForms)
      {
        if (!form.ContainsFocus)
          continue;
        Control control = form;
        while (control is ContainerControl && ((ContainerControl) control).ActiveControl != null)
          control = ((ContainerControl) control).ActiveControl;
        return control.Handle;
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Focuses the control and returns the handle that had the focus before.
    /// </summary>
    public static IntPtr SetFocus(IntPtr hWnd)
    {
      IntPtr before = GetFocus();
      Control control = Control.FromHandle(hWnd);
      if (control != null)
        control.Focus();
      return before;
    }

    public static IntPtr GetParent(IntPtr hWnd)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return IntPtr.Zero;
      if (control.Parent != null)
        return control.Parent.Handle;
      Form form = control as Form;
      if (form != null && form.Owner != null)
        return form.Owner.Handle;
      return IntPtr.Zero;
    }

    /// <summary>
    /// Windows Forms controls carry no dialog item ids, so no child is found by one.
    /// </summary>
    public static IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem)
    {
      return IntPtr.Zero;
    }

    /// <summary>
    /// Shows (any command but SW_HIDE) or hides the control. A form already shown is not activated again;
    /// with SW_SHOWNOACTIVATE it is shown disabled for the moment, since WinForms focuses a form it shows.
    /// </summary>
    public static bool ShowWindow(IntPtr hWnd, int nCmdShow)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      bool wasVisible = control.Visible, wasEnabled = control.Enabled;
      if (nCmdShow == Win32Constants.SW_SHOWNOACTIVATE)
        control.Enabled = false;
      control.Visible = nCmdShow != Win32Constants.SW_HIDE;
      control.Enabled = wasEnabled;
      return wasVisible;
    }

    public static bool ShowWindow(IntPtr hWnd, ShowWindow nCmdShow)
    {
      return ShowWindow(hWnd, (int) nCmdShow);
    }

    public const int GWL_EXSTYLE = -20;
    public const int WS_EX_LAYERED = 0x00080000;

    /// <summary>
    /// GWL_EXSTYLE of a form: layered (WS_EX_LAYERED) while it is drawn with an opacity below one.
    /// </summary>
    public static int GetWindowLong(IntPtr hWnd, int nIndex)
    {
      Form form = Control.FromHandle(hWnd) as Form;
      if (form == null || nIndex != GWL_EXSTYLE)
        return 0;
      return form.Opacity < 1.0 ? WS_EX_LAYERED : 0;
    }

    /// <summary>
    /// GWL_HWNDPARENT sets the owner form of a form; a GWL_EXSTYLE without WS_EX_LAYERED makes a
    /// form opaque again (with it, the form's Opacity says how it is drawn).
    /// </summary>
    public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
    {
      Form form = Control.FromHandle(hWnd) as Form;
      if (form != null && nIndex == GWL_EXSTYLE)
      {
        IntPtr style = (IntPtr) GetWindowLong(hWnd, nIndex);
        if ((dwNewLong.ToInt64() & WS_EX_LAYERED) == 0)
          form.Opacity = 1.0;
        return style;
      }
      if (form == null || nIndex != Win32Constants.GWL_HWNDPARENT)
        return IntPtr.Zero;
      IntPtr before = form.Owner != null ? form.Owner.Handle : IntPtr.Zero;
      form.Owner = Control.FromHandle(dwNewLong) as Form;
      return before;
    }

    /// <summary>
    /// Screen rectangle of the window.
    /// </summary>
    public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      Rectangle bounds = control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds;
      rect = RectangleToRECT(bounds);
      return true;
    }

    public static bool GetClientRect(IntPtr hWnd, ref RECT rect)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      rect = RectangleToRECT(control.ClientRectangle);
      return true;
    }

    public static bool ClientToScreen(IntPtr hWnd, ref POINTAPI point)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      Point screen = control.PointToScreen(new Point(point.x, point.y));
      point = new POINTAPI(screen.X, screen.Y);
      return true;
    }

    public static bool ScreenToClient(IntPtr hWnd, ref POINTAPI point)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      Point client = control.PointToClient(new Point(point.x, point.y));
      point = new POINTAPI(client.X, client.Y);
      return true;
    }

    public static bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool erase)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      control.Invalidate(RECTToRectangle(rect));
      return true;
    }

    /// <summary>
    /// WM_SIZE lays the control out again and repaints it; WM_PAINT repaints it; any other message
    /// goes to the control's own window procedure (a key message is handled as the key it names).
    /// </summary>
    public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return IntPtr.Zero;
      if (msg == Win32Constants.WM_SIZE)
      {
        control.PerformLayout();
        control.Invalidate();
      }
      else if (msg == Win32Constants.WM_PAINT)
        control.Update();
      else
      {
        Message message = Message.Create(hWnd, msg, wParam, lParam);
        object[] args = new object[] {message};
        ourWndProc.Invoke(control, args);
        return ((Message) args[0]).Result;
      }
      return IntPtr.Zero;
    }

    private static readonly System.Reflection.MethodInfo ourWndProc = typeof (Control).GetMethod("WndProc",
      System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[] {typeof (Message).MakeByRefType()}, null);

    /// <summary>
    /// Sends the message later, from the control's thread once its message loop runs again.
    /// </summary>
    public static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
    {
      Control control = Control.FromHandle(hWnd);
      if (control == null)
        return false;
      control.BeginInvoke(new MethodInvoker(delegate { SendMessage(hWnd, (int) msg, wParam, lParam); }));
      return true;
    }

    public const int GWL_WNDPROC = -4;
    public const int WM_MOUSEMOVE = Win32Constants.WM_MOUSEMOVE;

    public delegate IntPtr WndProcCallBack(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Windows Forms gives no way to put another window procedure in front of a control's, so
    /// nothing is replaced; the previous procedure is reported as zero (the control's own).
    /// </summary>
    public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, WndProcCallBack dwNewLong)
    {
      return IntPtr.Zero;
    }

    /// <summary>
    /// The control's own procedure (zero) is its Windows Forms window procedure.
    /// </summary>
    public static IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      return SendMessage(hWnd, msg, wParam, lParam);
    }

    /// <summary>
    /// Windows Forms tracks hover and leave for every control itself and raises MouseHover and
    /// MouseLeave, so a request for a handle of this process succeeds.
    /// </summary>
    public static bool TrackMouseEvent(ref TRACKMOUSEEVENT tme)
    {
      return Control.FromHandle(tme.hwndTrack) != null;
    }

    /// <summary>
    /// Thumb position of a scroll bar control, in its own coordinates along its length.
    /// </summary>
    public static bool GetScrollBarInfo(IntPtr hWnd, uint idObject, ref SCROLLBARINFO info)
    {
      ScrollBar bar = Control.FromHandle(hWnd) as ScrollBar;
      if (bar == null)
        return false;
      bool vertical = bar is VScrollBar;
      int length = vertical ? bar.Height : bar.Width;
      int button = vertical ? SystemInformation.VerticalScrollBarArrowHeight : SystemInformation.HorizontalScrollBarArrowWidth;
      int track = Math.Max(0, length - 2 * button);
      int range = bar.Maximum - bar.Minimum + 1;
      int thumb = range <= 0 ? track : Math.Max(button / 2, track * Math.Min(bar.LargeChange, range) / range);
      int positions = range - bar.LargeChange;
      int top = button + (positions <= 0 ? 0 : (track - thumb) * (bar.Value - bar.Minimum) / positions);
      info.rcScrollBar = RectangleToRECT(bar.RectangleToScreen(bar.ClientRectangle));
      info.dxyLineButton = button;
      info.xyThumbTop = top;
      info.xyThumbBottom = top + thumb;
      return true;
    }

    /// <summary>
    /// Calls back with each open form of this process until the callback answers false.
    /// </summary>
    public static bool EnumWindows(EnumThreadWindowsCallback callback, int lParam)
    {
      foreach (Form form in new ArrayList(Application.OpenForms))
      {
        if (!callback(form.Handle, (IntPtr) lParam))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Keeps keyboard and mouse input from the windows while a message loop pumps for a task.
    /// </summary>
    private class InputFilter : IMessageFilter
    {
      public bool PreFilterMessage(ref Message m)
      {
        return (Win32Constants.WM_KEYFIRST <= m.Msg && m.Msg <= Win32Constants.WM_KEYLAST) ||
          (Win32Constants.WM_MOUSEFIRST <= m.Msg && m.Msg <= Win32Constants.WM_MOUSELAST);
      }
    }

    private static readonly InputFilter ourInputFilter = new InputFilter();

    /// <summary>
    /// Handles the messages waiting for this thread, all but keyboard and mouse input, which is
    /// dropped as the loops that call this drop it. Every message is handled here, so none is left
    /// for the caller: the answer is always false.
    /// </summary>
    public static bool GetMessage(ref MSG msg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
    {
      Application.AddMessageFilter(ourInputFilter);
      try
      {
        Application.DoEvents();
      }
      finally
      {
        Application.RemoveMessageFilter(ourInputFilter);
      }
      return false;
    }

    public static bool TranslateMessage(ref MSG msg)
    {
      return false;
    }

    public static IntPtr DispatchMessage(ref MSG msg)
    {
      return IntPtr.Zero;
    }

    public const int WM_KEYDOWN = 0x0100;
    public const int WM_LBUTTONDOWN = 0x0201;
    public const int WM_RBUTTONDOWN = 0x0204;
    public const int VK_ESCAPE = 0x1B;

    public const int PATINVERT = 0x005A0049;
    public const uint BS_PATTERN = 3;

    /// <summary>
    /// A drawing context: the Graphics of a window (the screen for zero), its clip region and the
    /// object selected into it.
    /// </summary>
    private class DeviceContext
    {
      public Graphics Graphics;
      public IntPtr Window;
      public IntPtr ClipRegion;
      public IntPtr SelectedObject;
    }

    private static readonly Hashtable ourDeviceContexts = new Hashtable();
    private static readonly Hashtable ourBrushes = new Hashtable();
    private static int ourLastBrush;

    /// <summary>
    /// The drawing context of a window, or of the whole screen for zero; Graphics.FromHdc takes it.
    /// </summary>
    public static IntPtr GetDC(IntPtr hWnd)
    {
      DeviceContext dc = new DeviceContext();
      dc.Graphics = Graphics.FromHwnd(hWnd);
      dc.Window = hWnd;
      IntPtr hdc = dc.Graphics.GetHdc();
      ourDeviceContexts[hdc] = dc;
      return hdc;
    }

    public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
    {
      DeviceContext dc = (DeviceContext) ourDeviceContexts[hDC];
      if (dc == null)
        return 0;
      ourDeviceContexts.Remove(hDC);
      dc.Graphics.ReleaseHdc(hDC);
      dc.Graphics.Dispose();
      return 1;
    }

    /// <summary>
    /// Clips the context's drawing to the region (a handle Region.GetHrgn gave), or not at all for
    /// zero. Answers SIMPLEREGION (2), or ERROR (0) for a context not made by GetDC.
    /// </summary>
    public static int SelectClipRgn(IntPtr hdc, IntPtr hrgn)
    {
      DeviceContext dc = (DeviceContext) ourDeviceContexts[hdc];
      if (dc == null)
        return 0;
      dc.ClipRegion = hrgn;
      return 2;
    }

    /// <summary>
    /// The bounds of the clip region, or of the window (the screen) when there is none.
    /// </summary>
    public static int GetClipBox(IntPtr hdc, ref RECT rect)
    {
      DeviceContext dc = (DeviceContext) ourDeviceContexts[hdc];
      if (dc == null)
        return 0;
      Rectangle bounds = DrawingArea(dc);
      if (dc.ClipRegion != IntPtr.Zero)
      {
        using (Region region = Region.FromHrgn(dc.ClipRegion))
          bounds = Rectangle.Round(region.GetBounds(dc.Graphics));
      }
      rect = RectangleToRECT(bounds);
      return 2;
    }

    private static Rectangle DrawingArea(DeviceContext dc)
    {
      Control control = Control.FromHandle(dc.Window);
      return control == null ? SystemInformation.VirtualScreen : control.ClientRectangle;
    }

    public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
    {
      DeviceContext dc = (DeviceContext) ourDeviceContexts[hdc];
      if (dc == null)
        return IntPtr.Zero;
      IntPtr before = dc.SelectedObject;
      dc.SelectedObject = hgdiobj;
      return before;
    }

    /// <summary>
    /// A brush made by CreateBrushIndirect is forgotten; any other handle is a region handle that
    /// Region.GetHrgn gave, which is released.
    /// </summary>
    public static bool DeleteObject(IntPtr hObject)
    {
      if (ourBrushes.ContainsKey(hObject))
      {
        ourBrushes.Remove(hObject);
        return true;
      }
      using (Region region = new Region())
        region.ReleaseHrgn(hObject);
      return true;
    }

    public static IntPtr CreateBrushIndirect(ref LOGBRUSH brush)
    {
      IntPtr handle = (IntPtr) (++ourLastBrush);
      ourBrushes[handle] = brush;
      return handle;
    }

    /// <summary>
    /// PATINVERT inverts the screen under the rectangle, inside the clip region (Windows Forms'
    /// reversible drawing, so that drawing the same place again gives the screen back); other
    /// operations draw nothing.
    /// </summary>
    public static bool PatBlt(IntPtr hdc, int x, int y, int width, int height, int rop)
    {
      DeviceContext dc = (DeviceContext) ourDeviceContexts[hdc];
      if (dc == null || rop != PATINVERT)
        return false;
      using (Region region = dc.ClipRegion == IntPtr.Zero ? new Region() : Region.FromHrgn(dc.ClipRegion))
      {
        region.Intersect(new Rectangle(x, y, width, height));
        Control control = Control.FromHandle(dc.Window);
        using (System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix())
        {
          foreach (RectangleF scan in region.GetRegionScans(matrix))
          {
            Rectangle r = Rectangle.Round(scan);
            ControlPaint.FillReversibleRectangle(control == null ? r : control.RectangleToScreen(r), Color.Black);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Waits a short while for new input; the wait never exceeds dwMilliseconds. Answers
    /// WAIT_TIMEOUT (258).
    /// </summary>
    public static int MsgWaitForMultipleObjects(int nCount, int pHandles, bool bWaitAll, int dwMilliseconds, int dwWakeMask)
    {
      Thread.Sleep(Math.Min(dwMilliseconds, 10));
      return 258;
    }
  }
}
