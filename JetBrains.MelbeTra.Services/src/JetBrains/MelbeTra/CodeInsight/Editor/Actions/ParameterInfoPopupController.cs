/*
 * Exposes the shell's registered IParameterInfoPopupController component through a static Instance
 * property; the private constructor prevents instances of this class itself.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public class ParameterInfoPopupController
  {
    public static IParameterInfoPopupController Instance
    {
      get
      {
        return (IParameterInfoPopupController) ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof (IParameterInfoPopupController));
      }
    }

    private ParameterInfoPopupController()
    {
    }
  }
}
