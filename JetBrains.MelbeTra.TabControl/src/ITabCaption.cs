/*
 * A tab's caption: its control, a transparency color key and a preferred size.
 */
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.TabControl
{
  public interface ITabCaption : IPreferredSize
  {
    System.Windows.Forms.Control Control { get; }

    System.Drawing.Color TransparencyKey { get; }
  }
}
