/*
 * Shows a version-control exception's message in a modal error box titled "Version Control"; the
 * private constructor prevents instances.
 */
using JetBrains.MelbeTra.Vcs.SCI;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Vcs.CommonUI
{
  public sealed class VcsErrorReporter
  {
    private VcsErrorReporter()
    {
    }
    
    public static void Show(VcsException e)
    {
      MessageBox.Show(e.Message, "Version Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }  
  }
}
