using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// A control that knows the size it would like to have (CalculateDesiredSize) and tells when it
  /// changes, so its container can lay it out.
  /// </summary>
  public abstract class ControlWithDesiredSize : Control, IPreferredSize
  {
    private Size myDesiredSize = Size.Empty;

    public event PreferredSizeHandler DesiredSizeChanged;

    /// <summary>
    /// A control sized by its content may take a transparent background (the tool controls do).
    /// </summary>
    protected ControlWithDesiredSize()
    {
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
    }

    /// <summary>
    /// Works the desired size out again and sets it (DesiredSize), which it returns.
    /// </summary>
    public abstract Size CalculateDesiredSize();

    public Size DesiredSize
    {
      get { return myDesiredSize; }
      set
      {
        if (myDesiredSize == value)
          return;
        myDesiredSize = value;
        if (DesiredSizeChanged != null)
          DesiredSizeChanged(this, value);
      }
    }
  }
}
