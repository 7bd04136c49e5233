/*
 * A panel that wraps each ToolBar in a ToolBarContainer oriented like the panel, and adds or
 * removes those containers through the base container's AddControl and RemoveControl.
 */
namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System.Windows.Forms;

  internal class ToolBarPanel : ContainerWithDesiredSize
  {
    public ToolBarPanel(bool isHorizontal) : base(isHorizontal) {}

    public void AddToolBar(ToolBar toolbar)
    {
      ToolBarContainer container = new ToolBarContainer(IsHorizontal, toolbar);
      AddControl(container);
      // Computed after AddControl, so the container already has its parent and can size itself to
      // it.
      container.CalculateDesiredSize();
    }

    public void RemoveToolBar(ToolBar toolbar)
    {
      ToolBarContainer container = FindToolBar(toolbar);
      if (container != null)
      {
        RemoveControl(container);
      }
    }

    /// <summary>
    /// The foreach casts every child, so all children must be ToolBarContainers. Returns null when
    /// no container holds the toolbar.
    /// </summary>
    private ToolBarContainer FindToolBar(ToolBar toolbar)
    {
      foreach (ToolBarContainer container in Controls)
      {
        if (container.ToolBar == toolbar)
        {
          return container;
        }
      }

      return null;
    }
  }
}
