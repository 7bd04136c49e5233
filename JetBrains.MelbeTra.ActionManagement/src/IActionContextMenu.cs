/*
 * Action bar that can also be shown for a given control at a point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionContextMenu : IActionBar, IActionItemParent, IDisposable
  {
    void Show(Control c, Point point);
  }
}
