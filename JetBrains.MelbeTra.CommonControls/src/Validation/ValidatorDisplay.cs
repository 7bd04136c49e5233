using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  /// <summary>
  /// The mark of a failed validator: its severity's icon just right of its control, on the screen.
  /// </summary>
  public class ValidatorDisplay
  {
    private const int GAP = 2;
    private readonly IValidator myValidator;
    private readonly Image myImage;

    public ValidatorDisplay(IValidator validator)
    {
      myValidator = validator;
      Icon icon = validator.Severity == ValidatorSeverity.Error ? SystemIcons.Error : SystemIcons.Warning;
      myImage = new Icon(icon, SystemInformation.SmallIconSize).ToBitmap();
    }

    public IValidator Validator
    {
      get { return myValidator; }
    }

    public Size Size
    {
      get { return myImage.Size; }
    }

    /// <summary>
    /// Beside the control's right edge, centred on its height.
    /// </summary>
    public Point DesktopLocation
    {
      get
      {
        Control control = myValidator.Control;
        Point topRight = control.PointToScreen(new Point(control.Width + GAP, 0));
        return new Point(topRight.X, topRight.Y + (control.Height - Size.Height) / 2);
      }
    }

    public Image GetImage()
    {
      return myImage;
    }
  }
}
