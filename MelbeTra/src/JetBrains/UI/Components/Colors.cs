using System.Drawing;

namespace JetBrains.UI.Components
{
  /// <summary>
  /// The colours the add-in's lists and popups paint with, taken from the system's colours.
  /// </summary>
  public sealed class Colors
  {
    private Colors()
    {}

    public static Color ActiveBorder { get { return SystemColors.ActiveBorder; } }
    public static Color Control { get { return SystemColors.Control; } }
    public static Color ControlDark { get { return SystemColors.ControlDark; } }
    public static Color ControlDarkDark { get { return SystemColors.ControlDarkDark; } }
    public static Color ControlLightLight { get { return SystemColors.ControlLightLight; } }
    public static Color ControlText { get { return SystemColors.ControlText; } }
    public static Color GrayText { get { return SystemColors.GrayText; } }
    public static Color Highlight { get { return SystemColors.Highlight; } }
    public static Color HighlightText { get { return SystemColors.HighlightText; } }
    public static Color InactiveCaption { get { return SystemColors.InactiveCaption; } }
    public static Color InactiveCaptionText { get { return SystemColors.InactiveCaptionText; } }
    public static Color Info { get { return SystemColors.Info; } }
    public static Color InfoText { get { return SystemColors.InfoText; } }
    public static Color Window { get { return SystemColors.Window; } }
    public static Color WindowText { get { return SystemColors.WindowText; } }

    /// <summary>
    /// The back colour of a selected list item: the highlight while the list has the focus, the
    /// inactive caption colour otherwise.
    /// </summary>
    public static Color ListSelectionBackColor(bool focused)
    {
      return focused ? SystemColors.Highlight : SystemColors.InactiveCaption;
    }
  }
}
