/*
 * One tab: whether it can be closed, its caption and its content control.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.TabControl
{
  public interface ITabPage
  {
    bool CanClose { get; }
    ITabCaption TabCaption { get; }
    Control TabContent { get; }
  }
}
