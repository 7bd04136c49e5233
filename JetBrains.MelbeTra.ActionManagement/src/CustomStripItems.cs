using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// These empty subclasses exist so the framework items also carry the matching ICustom*
  /// interface.
  /// </summary>
  internal class CustomStripComboBox : ToolStripComboBox, ICustomStripComboBox
  {
  }

  internal class CustomStripLabel : ToolStripLabel, ICustomStripLabel
  {
    public CustomStripLabel(string text, Image image) : base(text, image)
    {
    }
  }

  internal class CustomStripSeparator : ToolStripSeparator, ICustomStripSeparator
  {
  }

  internal class CustomStripProgressBar : ToolStripProgressBar, ICustomStripProgressBar
  {
    /// <summary>
    /// The colour of the bar's progress.
    /// </summary>
    public Color ProgressColor
    {
      // This reads and writes the colour of the hosted ProgressBar control.
      get { return ProgressBar.ForeColor; }
      set { ProgressBar.ForeColor = value; }
    }
  }
}
