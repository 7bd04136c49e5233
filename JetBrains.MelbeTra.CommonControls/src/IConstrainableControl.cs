/*
 * Pairs a WinForms Control with a preferred size computed under a SizeConstraint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface IConstrainableControl
  {
    Size GetPreferredSize(SizeConstraint constraint);

    Control Control { get; }
  }
}
