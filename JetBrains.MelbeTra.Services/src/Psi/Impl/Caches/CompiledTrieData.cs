/*
 * Trie entry for a name that comes from an assembly but is tied to a project, so lookups run
 * through that project rather than the assembly alone. During persistence the project reference is
 * swapped for a file handle. Hibernate records the handle before GetObjectData writes it, and
 * WakeUp turns the handle back into a project through the location map.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  [Serializable]
  class CompiledTrieData : LibraryTrieData
  {
    private const string MY_PROJECT_HANDLE = "Y";
    private IProject myProject;
    /// <summary>
    /// Meaningful only between Hibernate (or deserialization) and WakeUp, and serialized in place
    /// of myProject.
    /// </summary>
    private int myProjectHandle;

    //Used for namespaces and classes
    public CompiledTrieData(string qualifiedName, IAssembly assembly, IProject project, IDeclaredElement symbol) :
      base(qualifiedName, assembly, symbol)
    {
      myProject = project;
    }

    public CompiledTrieData(string qualifiedName, IAssembly assembly, IProject project, DeclaredElementType type,
      MemberDecoration decoration) : base(qualifiedName, assembly, type, decoration)
    {
      myProject = project;
    }

    public CompiledTrieData(IAssembly assembly, IProject project) : base(assembly)
    {
      myProject = project;
    }

    public override IDeclaredElement GetDeclaredElement()
    {
      IDeclaredElement result = mySymbol;
      if (result!=null)
        return result;
      // The project's library file finds types and members by qualified name, while namespaces are
      // resolved through the project. A null result leaves mySymbol null, so the next call repeats
      // the lookup.
      ILibraryFile libraryFile = ModuleManager.GetInstance(((IModule) myProject).GetSolution()).GetLibraryFile(myProject);
      if (NotNamespace)
        result = libraryFile.FindElementByQualifiedName(QualifiedName);
      else
        result = NamespacePart.GetNamespace(myProject, QualifiedName);
      mySymbol = result;
      return result;
    }

    public override IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      string containerName;
      StringUtil.SplitName(QualifiedName, out containerName);
      if (containerName == null)
        return null;
      // Searches the project's declarations cache rather than the assembly-only library scope the
      // base class uses.
      DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(myProject, false);
      IDeclaredElementInfo result = GetManager().GetDeclarationsCache(scope)[containerName];
      return result;
    }

    public override IModule Module
    {
      get { return myProject; }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(MY_PROJECT_HANDLE, myProjectHandle);
    }

    protected CompiledTrieData(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myProjectHandle = info.GetInt32(MY_PROJECT_HANDLE);
    }

    public override void Hibernate(IPersistenceManager manager)
    {
      myProjectHandle = manager.GetFileHandle((IProjectItem) myProject);
      base.Hibernate(manager);
    }

    public override bool WakeUp(IPersistenceManager manager, Map map)
    {
      string location = manager.GetFileLocation(myProjectHandle);
      myProject = (IProject) map.Get(location);
      // True reports a stale entry: either the base data could not be restored or no module is
      // registered under the saved location.
      return base.WakeUp(manager, map) || myProject==null;
    }

    public override object Clone()
    {
      // Resolves type and modifiers first so the clone gets real values. The cached symbol is not
      // copied and is looked up again on demand.
      EnsureValidData();
      CompiledTrieData clone = new CompiledTrieData(
        QualifiedName, myAssembly, myProject, GetSymbolType(), MainPart.Decoration);
      foreach (string shortName in MainPart.BaseShortNames)
        clone.MainPart.Add(shortName);
      return clone;
    }
  }
}
