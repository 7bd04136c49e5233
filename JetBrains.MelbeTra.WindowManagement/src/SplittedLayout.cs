using System;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// The rest of SplittedLayout: removing a panel.
  /// </summary>
  public partial class SplittedLayout
  {
    /// <summary>
    /// Drops the panel and its size; the sizes are weights, so the others share its room.
    /// </summary>
    internal override void RemoveLayout (AbsoluteLayout innerLayout)
    {
      int pos = FindLayout (innerLayout);
      Util.Logger.Assert (pos != -1);
      int oldLength = Panels.Length;
      AbsoluteLayout[] resPanels = new AbsoluteLayout[oldLength - 1];
      double[] resSizes = new double[oldLength - 1];
      if (pos > 0)
      {
        Array.Copy (Panels, resPanels, pos);
        Array.Copy (Sizes, resSizes, pos);
      }
      if (pos + 1 < oldLength)
      {
        Array.Copy (Panels, pos + 1, resPanels, pos, oldLength - pos - 1);
        Array.Copy (Sizes, pos + 1, resSizes, pos, oldLength - pos - 1);
      }
      myPanels = resPanels;
      mySizes = resSizes;
    }
  }
}
