/*
 * Custom strip item wrapping a ProgressBar, with text, a Minimum-to-Maximum value range and a bar
 * color.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface ICustomStripProgressBar : ICustomStripItem
  {
    string Text { get; set; }
    int Value { get; set; }
    int Minimum { get; set; }
    int Maximum { get; set; }
    Color ProgressColor { get; set; }
    ProgressBar ProgressBar { get; }
  }
}
