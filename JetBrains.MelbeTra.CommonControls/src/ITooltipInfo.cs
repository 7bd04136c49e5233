/*
 * Disposable tooltip that exposes its painter and a hit test for the tool area.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface ITooltipInfo: IDisposable
  {
    ITipPainter Painter { get; }
    bool HitTestToolArea(Point pt);
  }
}
