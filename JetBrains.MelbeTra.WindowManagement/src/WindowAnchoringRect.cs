using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// The screen rectangle of a window's client area, following the window as it moves and resizes.
  /// </summary>
  public class WindowAnchoringRect : AnchoringRect
  {
    private readonly Control myWindow;

    public WindowAnchoringRect(Control window)
    {
      myWindow = window;
      myWindow.Move += OnWindowChanged;
      myWindow.Resize += OnWindowChanged;
      UpdateAnchor();
    }

    /// <summary>
    /// Anchored to the host's main window (the top-level form of the window manager's main form).
    /// </summary>
    public static WindowAnchoringRect AnchorToDevenv()
    {
      Form mainForm = WindowManager.Instance.MainForm;
      return new WindowAnchoringRect(mainForm.TopLevelControl ?? mainForm);
    }

    private void OnWindowChanged(object sender, EventArgs e)
    {
      UpdateAnchor();
    }

    public override void Dispose()
    {
      myWindow.Move -= OnWindowChanged;
      myWindow.Resize -= OnWindowChanged;
    }

    protected override void UpdateAnchor()
    {
      Rectangle = myWindow.RectangleToScreen(myWindow.ClientRectangle);
    }
  }
}
