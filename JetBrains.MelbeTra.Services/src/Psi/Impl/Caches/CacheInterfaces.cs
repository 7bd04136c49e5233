/*
 * Declares the internal contracts behind the PSI caches. The persisted store maps strings to
 * integer codes and project items, assembly references and assemblies to file handles. The module
 * manager is told of added and removed projects and references and answers which modules, outputs
 * and library files belong to a project or assembly. The symbol index finds declared element infos
 * by qualified or short name, always within a scope.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  /// <summary>
  /// The solution's store of persisted caches.
  /// </summary>
  internal interface IPersistenceManager
  {
    StringPool StringPool { get; }
    bool IsUpToDate(int fileHandle);
    /// <summary>
    /// The setter lets a caller mark the whole store invalid, separately from the per-handle check
    /// by IsUpToDate.
    /// </summary>
    bool Invalid { get; set; }
    String GetSymbol(int code);
    String GetFileLocation(int fileHandle);
    int GetFileHandle(IProjectItem item);
    int GetFileHandle(IAssemblyReference assemblyReference);
    int GetFileHandle(IAssembly assembly);
    int GetCode(String value);
    Assembly GetAssembly(int fileHandle);
  }

  /// <summary>
  /// Project and library dependencies of the solution and the PSI of the referenced assemblies.
  /// </summary>
  internal interface IModuleManager
  {
    Assembly ResolvedAssembly(IAssemblyReference assemblyReference);
    void Preprocess(IProgressIndicator pi);
    void OnReferenceRemoved(IProject prj, IModuleReference reference);
    /// <summary>
    /// Of the change notifications, only reference-added and assembly-changed take a progress
    /// indicator, as Preprocess does.
    /// </summary>
    void OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi);
    void OnProjectRemoved(IProject prj);
    void OnProjectOutputChanged(IProject project);
    void OnProjectAdded(IProject prj);
    void OnAssemblyChanged(IAssemblyReference assemblyReference, IProgressIndicator pi);
    bool IsSelfDependent(IModuleReference moduleReference);
    bool IsReferencedInSolution(IAssembly assembly);
    /// <summary>
    /// GetReferencedModules and GetLibraryFile are overloaded, so they can be asked by assembly or
    /// by project, and GetLibraryFile also by assembly reference.
    /// </summary>
    IModule[] GetReferencedModules(IAssembly assembly);
    IModule[] GetReferencedModules(IProject project);
    IAssembly GetOutput(IProject project);
    ILibraryFile GetLibraryFile(IAssembly assembly);
    ILibraryFile GetLibraryFile(IAssemblyReference assemblyReference);
    ILibraryFile GetLibraryFile(IProject project);
  }

  /// <summary>
  /// The solution's index of declared elements by name.
  /// </summary>
  internal interface ISymbolCache
  {
    /// <summary>
    /// The lookup key is the scope and the qualified name together, so one name can give different
    /// infos in different scopes.
    /// </summary>
    IDeclaredElementInfo this[DeclarationsCacheScope scope, string qualifiedName] { get; }
    void SignalFault(IProjectItem prjItem);
    IDeclaredElementInfo[] GetPossibleInheritors(DeclarationsCacheScope scope, string shortName);
    string[] GetPossibleAliases(IProjectItem prjItem, string alias);
    IDeclaredElementInfo[] GetElementsByShortName(DeclarationsCacheScope scope, string shortName);
    IDeclaredElementInfo[] GetElementsAtQualifiedName(DeclarationsCacheScope scope, string at);
    IDeclaration[] GetDeclarations(Namespace ns);
    String[] GetAllShortNames(DeclarationsCacheScope scope);
  }
}
