/*
 * Mirrors native Windows structures as value types with sequential layout, so marshalling them to
 * and from unmanaged memory keeps the fields in their declared order. WindowsHook fills
 * MOUSEHOOKSTRUCT and CWPRETSTRUCT this way with Marshal.StructureToPtr before handing a pointer
 * to a hook handler. Reordering, adding or retyping fields changes the unmanaged layout that
 * readers of that memory rely on.
 */
using System;
using System.Runtime.InteropServices;

namespace JetBrains.UI.Interop
{
  [StructLayout(LayoutKind.Sequential)]
  public struct POINTAPI
  {
    public int x;
    public int y;

    public POINTAPI(int x, int y)
    {
      this.x = x;
      this.y = y;
    }

    /// <summary>
    /// Delegates to the int constructor, copying the X and Y of the point.
    /// </summary>
    public POINTAPI(System.Drawing.Point point) : this(point.X, point.Y)
    {
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct RECT
  {
    /// <summary>
    /// Default construction makes all four edges zero.
    /// </summary>
    public static readonly RECT Empty = new RECT();

    public int left;
    public int top;
    public int right;
    public int bottom;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct MSG
  {
    public IntPtr hwnd;
    public int message;
    public IntPtr wParam;
    public IntPtr lParam;
    public int time;
    public POINTAPI pt;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct WINDOWPOS
  {
    public IntPtr hwnd;
    public IntPtr hwndInsertAfter;
    public int x;
    public int y;
    public int cx;
    public int cy;
    public uint flags;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct TRACKMOUSEEVENT
  {
    public int cbSize;
    public uint dwFlags;
    public IntPtr hwndTrack;
    public uint dwHoverTime;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct SCROLLBARINFO
  {
    public uint cbSize;
    public RECT rcScrollBar;
    public int dxyLineButton;
    public int xyThumbTop;
    public int xyThumbBottom;
    public int reserved;
    /// <summary>
    /// Marshalled inline as six ints rather than as a pointer; in a new struct the managed array is
    /// still null.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public int[] rgstate;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct MOUSEHOOKSTRUCT
  {
    public POINTAPI pt;
    public IntPtr hwnd;
    public uint wHitTestCode;
    public IntPtr dwExtraInfo;
  }

  /// <summary>
  /// What a WH_CALLWNDPROCRET hook gets: a message a window procedure has handled, and its result.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct CWPRETSTRUCT
  {
    /// <summary>
    /// WindowsHook sets wParam and lParam by casting each IntPtr's Int64 value to int.
    /// </summary>
    public int lResult;
    public int lParam;
    public int wParam;
    public int message;
    public IntPtr hwnd;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct LOGBRUSH
  {
    public uint lbStyle;
    public uint lbColor;
    public uint lbHatch;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct MOUSEHOOKSTRUCTEX
  {
    /// <summary>
    /// Embedded first, so the extended struct begins with the same layout, followed by mouseData.
    /// </summary>
    public MOUSEHOOKSTRUCT MOUSEHOOKSTRUCT;
    public uint mouseData;
  }
}
