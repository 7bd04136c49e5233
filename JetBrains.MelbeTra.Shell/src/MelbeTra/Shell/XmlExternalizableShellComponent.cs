using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Shell
{
  public enum ShellComponentExternalizationScope
  {
    SETTINGS,
    WORKSPACE,
  }

  // Shell component must be externalizable by exactly one hierarchy of containers.
  // This is necessary to flatten this hiearchy using xml.
  
  public interface IXmlExternalizableShellComponent: IShellComponent, IXmlExternalizableComponent
  {
    /// <summary>
    /// Chooses the one container hierarchy that externalizes the component, either settings or
    /// workspace.
    /// </summary>
    ShellComponentExternalizationScope ExternalizationScope { get; }
  }
}
