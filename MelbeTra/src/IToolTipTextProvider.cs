/*
 * Declares a provider of rich tooltip text for a list form point.
 */
using System.Drawing;
using JetBrains.UI.RichText;

namespace MelbeTra
{
  public interface IToolTipTextProvider
  {
    RichText GetToolTipText(ListForm form, Point p, out bool tipChanged);
  }
}
