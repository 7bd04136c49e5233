/*
 * Draws validator icons in a borderless, top-most overlay window owned by a form; its Fuchsia
 * background is made see-through by the matching transparency key. Each move or resize of the
 * owner repositions the overlay with a margin on every side and repaints it. Each registered
 * ValidatorDisplay is painted at its desktop location converted to overlay coordinates. The same
 * rectangles serve tooltip hit-tests that show the validator's message, and adding or removing a
 * display triggers a repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public class TransparentForm : Form, ITooltipProvider
  {
    private const int PAD = 20;
    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_NOOWNERZORDER = 0x0200;
    private List<ValidatorDisplay> myDisplays = new List<ValidatorDisplay>();

    public TransparentForm([NotNull] Form form)
    {
      // Not selectable, so the overlay does not take focus from the owner's controls.
      SetStyle(ControlStyles.Selectable, false);

      StartPosition = FormStartPosition.Manual;
      FormBorderStyle = FormBorderStyle.None;
      TransparencyKey = Color.Fuchsia;
      BackColor = Color.Fuchsia;
      AutoScaleMode = AutoScaleMode.None;
      MinimumSize = Size.Empty;
      ShowInTaskbar = false;
      Size = Size.Empty;
      // Starts with zero size far from the owner until the owner's first move or resize places it.
      Location = new Point(10000, 10000);
      TopMost = true;
      Owner = form;

      form.LocationChanged += OnFormChanged;
      form.SizeChanged += OnFormChanged;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Unhooks from the Owner set in the constructor, so the form no longer calls back into a
        // disposed overlay.
        Owner.LocationChanged -= OnFormChanged;
        Owner.SizeChanged -= OnFormChanged;
      }

      base.Dispose(disposing);
    }

    private void OnFormChanged(object sender, EventArgs e)
    {
      Form form = (Form) sender;
      // Extends PAD pixels beyond each edge, and the size grows by 40, twice PAD. For example, a
      // 300x200 form at (100,100) gets a 340x240 overlay at (80,80). The zero handle is HWND_TOP,
      // and the flags keep the owner's z-order and activation untouched.
      Win32Declarations.SetWindowPos(
        Handle,
        new IntPtr(0),
        form.Left - PAD,
        form.Top - PAD,
        form.Width + 40, 
        form.Height + 40,
        SWP_NOOWNERZORDER | SWP_NOACTIVATE
        );
      Refresh();
    }

    #region Painting

    private Rectangle GetValidatorRect(ValidatorDisplay display)
    {
      // The display's DesktopLocation is turned into this overlay's client coordinates by
      // PointToClient.
      Point localLocation = PointToClient(display.DesktopLocation);
      return new Rectangle(localLocation, display.Size);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      foreach (ValidatorDisplay display in myDisplays)
      {
        Image image = display.GetImage();
        // Displays without an image are skipped when painting but still take part in tooltip
        // hit-tests.
        if (image != null)
        {
          Rectangle validatorRect = GetValidatorRect(display);
          e.Graphics.DrawImageUnscaled(image, validatorRect);
        }
      }
    }

    #endregion

    #region Implementation of ITooltipProvider

    public ITooltipInfo GetTooltip(Point point)
    {
      // The first display whose rectangle contains the point wins; null means no tooltip.
      foreach (ValidatorDisplay display in myDisplays)
      {
        Rectangle rect = GetValidatorRect(display);
        if (rect.Contains(point))
          return new ToolTipInfo(display.Validator.Message, rect);
      }
      return null;
    }

    #endregion

    public void AddValidatorDisplay(ValidatorDisplay display)
    {
      myDisplays.Add(display);
      Refresh();
    }

    public void RemoveValidatorDisplay(ValidatorDisplay display)
    {
      myDisplays.Remove(display);
      Refresh();
    }
  }
}
