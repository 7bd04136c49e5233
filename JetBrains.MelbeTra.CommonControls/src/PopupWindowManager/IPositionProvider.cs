using System;
using System.Drawing;

namespace JetBrains.MelbeTra.UI.PopupWindowManager
{
  /// <summary>
  /// Where a popup of a window context goes: GetPosition gives the screen point for a popup of the size asked, with
  /// the size it may take there; PositionChanged tells that the point has moved.
  /// </summary>
  public interface IPositionProvider
  {
    event EventHandler PositionChanged;
    ConstrainedPosition GetPosition(Size size);
    IPopupWindowContext PopupWindowContext { get; }
  }
}
