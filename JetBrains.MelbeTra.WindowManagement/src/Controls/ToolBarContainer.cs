/*
 * Hosts one ToolBar, sized automatically and docked to the top when horizontal, or to the left and
 * wrappable when vertical. It recomputes its desired size whenever the toolbar's size changes. The
 * desired size is the bottom-right corner of the last visible button.
 */
namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using JetBrains.MelbeTra.CommonControls;

  public class ToolBarContainer : ControlWithDesiredSize
  {
    private bool myIsHorizontal;
    private ToolBar myToolBar;

    public bool IsHorizontal
    {
      get
      {
        return myIsHorizontal;
      }
    }

    public ToolBar ToolBar
    {
      get
      {
        return myToolBar;
      }
    }

    public ToolBarContainer(bool isHorizontal, ToolBar toolBar)
    {
      myIsHorizontal = isHorizontal;
      myToolBar = toolBar;

      myToolBar.AutoSize = true;
      myToolBar.SizeChanged += new EventHandler(OnToolBarSizeChanged);
      myToolBar.Dock = (isHorizontal) ? DockStyle.Top : DockStyle.Left;
      myToolBar.Wrappable = !isHorizontal;
      Controls.Add(myToolBar);
    }

    private void OnToolBarSizeChanged(object sender, EventArgs e)
    {
      CalculateDesiredSize();
    }

    /// <summary>
    /// Stretches itself to the parent first, then scans the buttons from the end. The first visible
    /// one found gives the extent: a button at (46,0) sized 23x22 yields (69,22). With no visible
    /// buttons the result is Size.Empty.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      if (Parent != null)
      {
        Size = Parent.Size;
      }

      Size sz = Size.Empty;
      ToolBar.ToolBarButtonCollection buttons = myToolBar.Buttons;
      for (int i = buttons.Count - 1; i >= 0; --i)
      {
        if (buttons[i].Visible)
        {
          Rectangle rect = buttons[i].Rectangle;
          sz = new Size(rect.Right, rect.Bottom);
          break;
        }
      }

      return DesiredSize = sz;
    }
  }
}
