/*
 * Caption strip for a ToolPanel: an optional close button and an always-present minimize toggle
 * forward their clicks to the parent panel's Close and Minimized. At paint time the colors follow
 * whether the panel contains focus.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Controls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{

  internal class ToolPanelCaption : ToolCaption
  {
    public ToolPanelCaption(string name, Image image, bool canClose) : base(name, image)
    {
      // The close button is added only when canClose is true.
      if (canClose)
      {
        ToggleImageButton closeButton = ToggleImageButton.NewCloseButton(FlatStyle.Standard);
        closeButton.Click += OnClose;
        AddButton(closeButton);
      }

      ToggleImageButton minimizeButton = new ToggleImageButton(FlatStyle.Standard,
        new Image[2] {ToggleImageButton.GetImage(ToggleImageButton.EImageIndex.IMG_MIN), ToggleImageButton.GetImage(ToggleImageButton.EImageIndex.IMG_MIN)},
        new string[2] {"Minimize", "Restore"});
      minimizeButton.Click += OnToggleMinimize;
      AddButton(minimizeButton);

      // Called after the buttons are added, so the computed size accounts for them.
      CalculateDesiredSize();
    }

    private ToolPanel ToolPanel
    {
      // Null until the caption sits inside a ToolPanel; the click handlers and OnPaint dereference
      // it.
      get { return Parent as ToolPanel; }
    }

    private void OnToggleMinimize(object sender, System.EventArgs e)
    {
      this.ToolPanel.Minimized = !this.ToolPanel.Minimized;
    }

    private void OnClose(object sender, System.EventArgs e)
    {
      this.ToolPanel.Close();
    }

    public override Size CalculateDesiredSize()
    {
      // Both heights are two pixels below the system tool-window values, e.g. a caption height of
      // 18 gives 16.
      myDesiredHeight = SystemInformation.ToolWindowCaptionHeight - 2;
      myButtonHeight = SystemInformation.ToolWindowCaptionButtonSize.Height - 2;

      return base.CalculateDesiredSize();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // Focus anywhere in the panel, not only in the caption, selects the lightened active colors.
      if (ToolPanel.ContainsFocus)
      {
        this.BackColor = ControlPaint.LightLight(SystemColors.ActiveCaption);
        this.ForeColor = SystemColors.ActiveCaptionText;
      } else
      {
        this.BackColor = ControlPaint.LightLight(SystemColors.InactiveCaption);
        this.ForeColor = SystemColors.InactiveCaptionText;
      }
      base.OnPaint(e);
    }
  }

}
