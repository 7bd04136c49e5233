/*
 * Returns tooltip information, as an ITooltipInfo, for a given point.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface ITooltipProvider
  {
    ITooltipInfo GetTooltip(Point point);
  }
}
