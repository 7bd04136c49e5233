/*
 * Builds popup layouters docked to the devenv window: CreateCenteredMiddle anchors MIDDLE on both
 * axes of the whole window, and CreateCenteredCorner anchors FIRST on both axes of its deflated
 * central rectangle.
 */
using JetBrains.MelbeTra.UI;
using JetBrains.UI;

namespace JetBrains.MelbeTra.WindowManagement
{
  public static class DevenvLayouter
  {
    public static IPopupLayouter CreateCenteredMiddle()
    {
      return new DockingLayouter(WindowAnchoringRect.AnchorToDevenv(),
        new Anchoring2D(Anchoring.MIDDLE, Anchoring.MIDDLE).ToArray());
    }
    public static IPopupLayouter CreateCenteredCorner()
    {
      return new DockingLayouter(new DevenvCenterCornerAnchoringRect(),
        new Anchoring2D(Anchoring.FIRST, Anchoring.FIRST).ToArray());
    }
  }

}
