/*
 * Numeric values of Windows messages, show commands and window-position flags, kept as constants
 * and small enums so the window helpers in Win32Declarations can compare against them.
 */
namespace JetBrains.UI.Interop
{
  /// <summary>
  /// Window message and window command numbers.
  /// </summary>
  public sealed class Win32Constants
  {
    /// <summary>
    /// Private constructor, because the class only holds constants.
    /// </summary>
    private Win32Constants()
    {
    }

    public const int GWL_HWNDPARENT = -8;
    public const int SW_HIDE = 0;
    public const int SW_SHOWNOACTIVATE = 4;

    /// <summary>
    /// Bit flags for SetWindowPos: they are combined with OR and tested one at a time.
    /// </summary>
    public const uint SWP_NOSIZE = 0x0001;
    public const uint SWP_NOMOVE = 0x0002;
    public const uint SWP_NOZORDER = 0x0004;
    public const uint SWP_NOACTIVATE = 0x0010;

    public const int WM_SIZE = 0x0005;
    public const int WM_PAINT = 0x000F;
    public const int WM_SETCURSOR = 0x0020;
    public const int WM_WINDOWPOSCHANGING = 0x0046;
    /// <summary>
    /// These numbers bound ranges: InputFilter in Win32Declarations drops every message from
    /// WM_KEYFIRST to WM_KEYLAST and from WM_MOUSEFIRST to WM_MOUSELAST.
    /// </summary>
    public const int WM_KEYFIRST = 0x0100;
    public const int WM_KEYLAST = 0x0109;
    public const int WM_MOUSEFIRST = 0x0200;
    /// <summary>
    /// Same value as WM_MOUSEFIRST, because mouse move is the first mouse message.
    /// </summary>
    public const int WM_MOUSEMOVE = 0x0200;
    public const int WM_LBUTTONUP = 0x0202;
    public const int WM_LBUTTONDBLCLK = 0x0203;
    public const int WM_RBUTTONUP = 0x0205;
    public const int WM_RBUTTONDBLCLK = 0x0206;
    public const int WM_MBUTTONUP = 0x0208;
    public const int WM_MBUTTONDBLCLK = 0x0209;
    public const int WM_MOUSEWHEEL = 0x020A;
    public const int WM_MOUSELAST = 0x020D;
    public const int WM_MOUSEHOVER = 0x02A1;
    public const int WM_MOUSELEAVE = 0x02A3;
  }
}

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// Flags, so hover and leave can be asked for together as 3.
  /// </summary>
  [System.Flags]
  public enum TrackMouseEventFlags : uint
  {
    TME_HOVER = 0x00000001,
    TME_LEAVE = 0x00000002
  }
}

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// Show commands of ShowWindow.
  /// </summary>
  public enum ShowWindow
  {
    /// <summary>
    /// Each member takes its number from Win32Constants, so the enum overload of ShowWindow and the
    /// int overload compare against the same SW_ values.
    /// </summary>
    Hide = Win32Constants.SW_HIDE,
    ShowNoActivate = Win32Constants.SW_SHOWNOACTIVATE
  }
}

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// Window message numbers as the newer controls name them.
  /// </summary>
  public enum Win32Consts : uint
  {
    /// <summary>
    /// Same number as WM_KEYFIRST, given here as an unsigned enum value.
    /// </summary>
    WM_KEYDOWN = 0x0100
  }
}
