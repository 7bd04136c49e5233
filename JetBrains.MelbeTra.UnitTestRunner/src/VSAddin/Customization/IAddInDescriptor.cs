using System;
using System.IO;
using System.Reflection;

using JetBrains.MelbeTra.Shell;

namespace JetBrains.VSAddin.Customization
{
  /// <summary>
  /// What an add-in built on AbstractAddIn tells about itself: the descriptor of the shell it starts
  /// (product, licence, assembly list), its package, its COM identity and the prefixes of its
  /// commands, highlighters and registry keys. AbstractAddIn finds the one class of its assembly that
  /// implements it.
  /// </summary>
  public interface IAddInDescriptor
  {
    ApplicationDescriptor InitApplicationDescriptor(ICommandLine cmd);
    Type AddInPackage { get; }
    Stream RegistryAssembyXml { get; }
    Stream AllAssembliesXml { get; }
    Assembly[] ComContainingAssemblies { get; }
    string AddInProgId { get; }
    Guid AddInGuid { get; }
    Guid VSHighlightingDescriptorGuid { get; }
    string VSHighlighterPrefix { get; }
    string CommandLinePrefix { get; }
    string PackageVersion { get; }
    string VSRegistryKeysPrefix { get; }
  }
}
