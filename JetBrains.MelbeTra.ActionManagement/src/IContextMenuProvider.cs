/*
 * Gives a control and a context menu id, either for a mouse point or with an out menu position.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IContextMenuProvider
  {
    Control Control { get; }
    string GetContextMenuId(Point mousePosition);
    string GetContextMenuId(out Point menuPosition);
  }
}
