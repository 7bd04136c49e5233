/*
 * Custom strip item exposing its ComboBox and an adjustable width.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface ICustomStripComboBox : ICustomStripItem
  {
    ComboBox ComboBox { get; }
    int Width { get; set; }
  }
}
