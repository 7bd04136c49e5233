using System.Drawing;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.UI.PopupWindowManager
{
  /// <summary>
  /// A popup's screen location and the largest size it may take there (SizeConstraint.Empty: any).
  /// </summary>
  public class ConstrainedPosition
  {
    private readonly Point myLocation;
    private readonly SizeConstraint myConstraint;

    public ConstrainedPosition(Point location, SizeConstraint constraint)
    {
      myLocation = location;
      myConstraint = constraint;
    }

    public Point Location
    {
      get { return myLocation; }
    }

    public SizeConstraint Constraint
    {
      get { return myConstraint; }
    }
  }
}
