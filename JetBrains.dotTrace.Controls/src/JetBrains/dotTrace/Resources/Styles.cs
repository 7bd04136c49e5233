using System.Drawing;
using System.Windows.Forms;
using JetBrains.UI.RichText;

namespace JetBrains.dotTrace.Resources
{
  /// <summary>
  /// The fonts of the profiler's lists.
  /// </summary>
  public class Fonts
  {
    private Fonts()
    {
    }

    public static Font TitleFont
    {
      get { return SystemInformation.MenuFont; }
    }
  }

  /// <summary>
  /// The text styles of the profiler's lists.
  /// </summary>
  public class Styles
  {
    private Styles()
    {
    }

    /// <summary>
    /// The plain style of text in the font: its font style, the window's text colour.
    /// </summary>
    public static TextStyle Regular(Font font)
    {
      return new TextStyle(font.Style, SystemColors.WindowText);
    }
  }
}
