using System.Windows.Forms;

namespace JetBrains.MelbeTra.Resources.Shell
{
  /// <summary>
  /// The colours of the host's own tool bars: the system's, without the professional gradients.
  /// </summary>
  public class VsSpecialColorTable : ProfessionalColorTable
  {
    public VsSpecialColorTable()
    {
      UseSystemColors = true;
    }
  }
}
