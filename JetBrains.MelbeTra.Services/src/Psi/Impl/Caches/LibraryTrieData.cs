/*
 * Trie entry for a namespace or type defined in a referenced assembly. It lazily resolves and
 * caches its declared element through the assembly's library file, and it finds its container in
 * the assembly-scoped declarations cache. Entries sort by qualified name and then by assembly.
 * While persisted, the assembly is kept as a file handle: Hibernate fills the handle,
 * GetObjectData writes it, the deserializing constructor reads it, and WakeUp turns it back into
 * an assembly.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  [Serializable]
  class LibraryTrieData : TrieDataBase, IDeclaredElementInfo, IModifiersOwner, IComparable
  {
    private const string MY_ASSEMBLY_HANDLE = "Z";
    protected IAssembly myAssembly;
    /// <summary>
    /// Resolved declared element. It stays null until GetDeclaredElement finds one and is not
    /// written by GetObjectData.
    /// </summary>
    protected IDeclaredElement mySymbol;

    private int myAssemblyHandle;

    //Used for namespaces and classes
    public LibraryTrieData(string qualifiedName, IAssembly assembly, IDeclaredElement symbol) : base(qualifiedName)
    {
      myAssembly = assembly;
      mySymbol = symbol;
    }

    public LibraryTrieData(string qualifiedName, IAssembly assembly, DeclaredElementType type, MemberDecoration decoration) :
      base(qualifiedName, type, decoration, false)
    {
      myAssembly = assembly;
    }

    public LibraryTrieData(IAssembly assembly) : base(String.Empty)
    {
      myAssembly = assembly;
    }

    public override IDeclaredElement GetDeclaredElement()
    {
      IDeclaredElement result = mySymbol;
      if (result!=null)
        return mySymbol;
      // Types and members come from the library file by qualified name; namespaces are built from
      // the assembly and its solution's PsiManager.
      ILibraryFile libraryFile = ModuleManager.GetInstance(myAssembly.GetSolution()).GetLibraryFile(myAssembly);
      if (NotNamespace)
        result = libraryFile.FindElementByQualifiedName(QualifiedName);
      else
        result = NamespacePart.GetNamespace(myAssembly, PsiManager.GetInstance(myAssembly.GetSolution()), QualifiedName);
      mySymbol = result;
      return result;
    }

    public virtual IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      string containerName;
      StringUtil.SplitName(QualifiedName, out containerName);
      if (containerName == null)
        return null;
      DeclarationsCacheScope scope = DeclarationsCacheScope.LibraryScope(myAssembly);
      IDeclaredElementInfo result = GetManager().GetDeclarationsCache(scope)[containerName];
      return result;
    }

    public virtual IModule Module
    {
      get { return myAssembly; }
    }

    public IProjectItem ProjectItem
    {
      // Library entries have no project item, so this is always null.
      get { return null; }
    }

    public PsiManager GetManager()
    {
      return PsiManager.GetInstance(myAssembly.GetSolution());
    }

    #region IComparable Members

    /// <summary>
    /// Orders by qualified name first. Any object that is not an IDeclaredElementInfo, null
    /// included, gives -1. On a name tie, a non-library info sorts before this entry, a missing
    /// assembly sorts first, the same assembly gives 0, and otherwise assembly locations decide.
    /// For example, two entries named N.T from assemblies at locations a and b compare as a against
    /// b.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (this == obj)
        return 0;
      IDeclaredElementInfo declInfo = obj as IDeclaredElementInfo;
      if (declInfo==null)
        return -1;
      int result = string.Compare(QualifiedName, declInfo.QualifiedName);
      if (result!=0)
        return result;
      LibraryTrieData library = obj as LibraryTrieData;
      if (library == null)
        return 1;
      if (myAssembly==null)
      {
        if (library.myAssembly!=null)
          return -1;
        return 0;
      }
      if (library.myAssembly==null)
        return 1;
      if (myAssembly.Equals(library.myAssembly))
        return 0;
      return string.Compare(myAssembly.Location, library.myAssembly.Location);
    }

    #endregion

    public void AddBaseName(string name)
    {
      MainPart.Add(name);
    }

    public string[] GetBaseShortNames()
    {
      // Returns a new array, which is empty when no base names were added.
      return (string[]) MainPart.BaseShortNames.ToArray(typeof (string));
    }

    protected LibraryTrieData(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myAssemblyHandle = info.GetInt32(MY_ASSEMBLY_HANDLE);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(MY_ASSEMBLY_HANDLE, myAssemblyHandle);
    }

    public override void Hibernate(IPersistenceManager manager)
    {
      // Records the handle before the base class encodes the names, so a following GetObjectData
      // writes current values.
      myAssemblyHandle = manager.GetFileHandle(myAssembly);
      base.Hibernate(manager);
    }

    public override bool WakeUp(IPersistenceManager manager, Map map)
    {
      myAssembly = manager.GetAssembly(myAssemblyHandle);
      // True means the entry could not be fully restored, including when no assembly matches the
      // saved handle.
      return base.WakeUp(manager, map) || myAssembly==null;
    }

    public override object Clone()
    {
      // Copies only the name, assembly, resolved type, decoration and base names; the symbol is
      // resolved again on demand.
      EnsureValidData();
      LibraryTrieData clone = new LibraryTrieData(QualifiedName, myAssembly, GetSymbolType(), MainPart.Decoration);
      foreach (string shortName in MainPart.BaseShortNames)
        clone.MainPart.Add(shortName);
      return clone;
    }
  }
}
