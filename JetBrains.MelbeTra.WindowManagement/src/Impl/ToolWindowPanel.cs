/*
 * A container of ToolWindowButtons that share the panel's orientation. Buttons for fake tool
 * windows count as hidden unless fake buttons are switched on. Each switch recalculates the
 * desired size, relays out and repaints.
 */
namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  using System.Windows.Forms;
  using JetBrains.MelbeTra.WindowManagement.Controls;

  internal class ToolWindowPanel : ContainerWithDesiredSize 
  {
    private bool myShowFakeButtons = false;

    public ToolWindowPanel(bool myIsHorizontal) : base(myIsHorizontal)
    {
    }
    
    /// <summary>
    /// Returns null when the child at i is not a ToolWindowButton.
    /// </summary>
    public ToolWindowButton GetButton(int i)
    {
      return Controls[i] as ToolWindowButton;
    }

    public void AddButton(ToolWindowButton btn)
    {
      btn.IsHorizontal = IsHorizontal;
      AddControl(btn);
    }

    public void RemoveButton(ToolWindowButton btn)
    {
      RemoveControl(btn);
    }

    public void ShowFakeButtons()
    {
      ShowFakeButtons(true);
    }

    public void HideFakeButtons()
    {
      ShowFakeButtons(false);
    }

    /// <summary>
    /// Casts every child, so all children must be ToolWindowButtons.
    /// </summary>
    protected override bool IsHidden(Control c)
    {
      return !myShowFakeButtons && ((ToolWindowButton)c).IsToolWindowFake();
    }

    /// <summary>
    /// The desired size is recomputed before layout, so the layout sees the new set of visible
    /// buttons.
    /// </summary>
    private void ShowFakeButtons(bool bShow)
    {
      myShowFakeButtons = bShow;
      CalculateDesiredSize();
      LayoutControls();
      Refresh();
    }
  }
}
