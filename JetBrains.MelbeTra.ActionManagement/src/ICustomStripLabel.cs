/*
 * Custom strip item with editable text and an image that may be null.
 */
using System.Drawing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface ICustomStripLabel : ICustomStripItem
  {
    string Text { get; set; }
    [Nullable] Image Image { get; set; }
  }
}
