/*
 * Shell component, registered for every program configuration, whose Init turns off cache
 * persistence and the symbol cache in the shared Psi configuration.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Customization
{
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public class ConfigurationComponent : IShellComponent
  {
    public void Init()
    {
      PsiConfiguration.Instance.PersistCaches = false;
      PsiConfiguration.Instance.SymbolCacheEnabled = false;
    }

    public void Dispose()
    {
    }
  }
}
