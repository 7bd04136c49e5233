/*
 * Keeps this anchor's Rectangle equal to the devenv window's rectangle deflated by a third of its
 * width and height, recomputing on each AnchorChanged from the devenv anchor. The constructor
 * subscribes, then computes once so Rectangle is set before any event arrives; Dispose
 * unsubscribes, then disposes the anchor it created.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.WindowManagement
{
  public class DevenvCenterCornerAnchoringRect : AnchoringRect
  {
    #region Private fields
    protected readonly WindowAnchoringRect myDevenvAnchor;
    #endregion

    #region Constructors and destructors
    public DevenvCenterCornerAnchoringRect()
    {
      myDevenvAnchor = WindowAnchoringRect.AnchorToDevenv();
      myDevenvAnchor.AnchorChanged += OnDevenvAnchorChanged;
      UpdateAnchor();
    }
    #endregion

    #region Private methods
    protected void OnDevenvAnchorChanged(object sender, EventArgs e)
    {
      UpdateAnchor();
    }
    #endregion

    #region Implementation of IDisposable
    public override void Dispose()
    {
      myDevenvAnchor.AnchorChanged -= OnDevenvAnchorChanged;
      myDevenvAnchor.Dispose();
    }
    #endregion

    #region Semi-private methods
    protected override void UpdateAnchor()
    {
      Rectangle r = myDevenvAnchor.Rectangle;
      // For a 900x600 devenv rectangle, the deflate size is 300x200.
      Rectangle = Rects.Deflate(r, new Size(r.Width / 3, r.Height / 3));
    }
    #endregion
  }
}
