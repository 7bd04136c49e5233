/*
 * Symbol tables answer name lookups with symbol infos and turn a name into a resolve result that
 * is empty, ambiguous or a single element. The abstract base builds that result from the primitive
 * queries IsEmpty, HasAmbiguity, GetAllSymbolInfos and GetSymbolInfo, so a subclass such as the
 * attribute adapter only has to supply candidate lists. Symbol infos either delegate to a stored
 * element info or wrap a declared element directly. Each info can link to an info it shadows and
 * carries an import level and a using directive that are set after construction. The empty table
 * is a singleton that answers every query with nothing.
 */
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  /// <summary>
  /// Subclasses implement the abstract queries. GetResolveResult combines three of them for one
  /// name, so IsEmpty, HasAmbiguity and GetSymbolInfo must agree about the same candidate set.
  /// </summary>
  internal abstract class SymbolTableBase : ISymbolTable
  {
    public abstract ISymbolInfo GetSymbolInfo(string name);
    public abstract bool HasAmbiguity(string name);
    public abstract bool IsEmpty(string name);
    public abstract ISymbolInfo[] GetAllSymbolInfos(string name);
    public abstract string[] Names(string prefix);

    /// <summary>
    /// Both Filter overloads return lazy wrappers over this table; no lookup happens until a query.
    /// </summary>
    public ISymbolTable Filter(ISymbolFilter filter)
    {
      return new FilteredSymbolTable(this, filter);
    }

    public ISymbolTable Filter(string name, ISymbolFilter[] filters)
    {
      return new MultiFilteredNameSymbolTable(this, name, filters);
    }

    /// <summary>
    /// Empty yields EMPTY, several candidates yield MULTIPLE_CANDIDATES with no element, and one
    /// candidate resolves OK.
    /// </summary>
    public virtual IResolveResult GetResolveResult(string name)
    {
      // The order of checks matters: GetSymbolInfo at the end is reached only after IsEmpty and
      // HasAmbiguity both report false, so subclasses may return null from it when there are no
      // candidates.
      if (IsEmpty(name))
        return ResolveResult.EMPTY;

      if (HasAmbiguity(name))
      {
        // Each candidate contributes its DeclaredElementInfo rather than its resolved element, in
        // the order GetAllSymbolInfos returns them. For example, two infos give a two-entry
        // candidates array.
        ISymbolInfo[] infos = GetAllSymbolInfos(name);
        IDeclaredElementInfo[] candidates = new IDeclaredElementInfo[infos.Length];
        for (int i = 0; i < infos.Length; i++)
          candidates[i] = infos[i].DeclaredElementInfo;
        return new ResolveResult(null, ResolveErrorType.MULTIPLE_CANDIDATES, candidates);
      }

      return new ResolveResult(GetSymbolInfo(name).GetDeclaredElement(), ResolveErrorType.OK);
    }
  }

  /// <summary>
  /// Attribute lookup: name X finds both X and XAttribute from the wrapped table, X results first.
  /// </summary>
  internal class AttributeSymbolTableAdapter : SymbolTableBase
  {
    /// <summary>
    /// The wrapped table, queried twice on every candidate lookup: once for the plain name and once
    /// for the suffixed name.
    /// </summary>
    private ISymbolTable myAdaptee;

    internal AttributeSymbolTableAdapter(ISymbolTable adaptee)
    {
      myAdaptee = adaptee;
    }

    public override ISymbolInfo GetSymbolInfo(string name)
    {
      // The first candidate, which the base GetResolveResult takes when exactly one exists.
      ISymbolInfo[] infos = GetAllSymbolInfos(name);
      return infos.Length > 0 ? infos[0] : null;
    }

    public override ISymbolInfo[] GetAllSymbolInfos(string name)
    {
      // For name "Obsolete" the two queries are "Obsolete" and "ObsoleteAttribute". A name that
      // already ends in Attribute, such as "FooAttribute", is also looked up as
      // "FooAttributeAttribute".
      ISymbolInfo[] sourceInfos = myAdaptee.GetAllSymbolInfos(name);
      ISymbolInfo[] attrInfos = myAdaptee.GetAllSymbolInfos(name + "Attribute");

      // When one side is empty, the other side's array is returned as it came from the adaptee,
      // without building a new array.
      if (sourceInfos.Length == 0) return attrInfos;
      if (attrInfos.Length == 0) return sourceInfos;

      // Source results come first. With one source result and two attribute results, the array has
      // length 3: the source result at index 0 and the attribute results at 1 and 2.
      ISymbolInfo[] result = new ISymbolInfo[sourceInfos.Length + attrInfos.Length];
      sourceInfos.CopyTo(result, 0);
      attrInfos.CopyTo(result, sourceInfos.Length);
      return result;
    }

    public override bool HasAmbiguity(string name)
    {
      // HasAmbiguity, IsEmpty and GetSymbolInfo each recompute GetAllSymbolInfos. One base
      // GetResolveResult call therefore runs it three times, which means six adaptee lookups.
      return GetAllSymbolInfos(name).Length > 1;
    }

    /// <summary>
    /// Returns true when no candidates exist, matching the IsEmpty contract honoured by
    /// EmptySymbolTable.
    /// </summary>
    public override bool IsEmpty(string name)
    {
      return GetAllSymbolInfos(name).Length == 0;
    }

    public override string[] Names(string prefix)
    {
      return new string[0];
    }
  }

  /// <summary>
  /// Holds the state shared by all symbol infos: the shadowed info, the import level and the using
  /// directive. Subclasses supply names, kind, staticness and the element.
  /// </summary>
  internal abstract class SymbolInfoBase : ISymbolInfo
  {
    public abstract string QualifiedName { get; }
    public abstract string ShortName { get; }
    /// <summary>
    /// Link to the symbol info this one shadows, passed in at construction.
    /// </summary>
    private SymbolInfoBase myOverridenInfo;
    /// <summary>
    /// Stays 0 until the Level setter is called.
    /// </summary>
    private int myImportLevel;
    /// <summary>
    /// Stays null until the Using setter is called.
    /// </summary>
    private IUsingDirective myUsingDirective;

    public abstract DeclaredElementType GetSymbolType();
    public abstract IDeclaredElement GetDeclaredElement();
    public abstract IDeclaredElementInfo DeclaredElementInfo { get; }

    public abstract bool IsStatic { get; }

    public SymbolInfoBase(SymbolInfoBase overridenInfo)
    {
      myOverridenInfo = overridenInfo;
    }

    public SymbolInfoBase OverridenInfo { get { return myOverridenInfo; } }

    public int Level
    {
      set { myImportLevel = value; }
      get { return myImportLevel; }
    }

    public IUsingDirective Using
    {
      get { return myUsingDirective; }
      set { myUsingDirective = value; }
    }
  }


  /// <summary>
  /// Every query is forwarded to the stored element info, so the declared element is obtained only
  /// when GetDeclaredElement is called.
  /// </summary>
  internal class CachedInfo : SymbolInfoBase
  {
    private IDeclaredElementInfo myElementInfo;

    public CachedInfo(IDeclaredElementInfo info, SymbolInfoBase overridenInfo)
      : base(overridenInfo)
    {
      myElementInfo = info;
    }

    public override IDeclaredElement GetDeclaredElement()
    {
      return myElementInfo.GetDeclaredElement();
    }

    public override IDeclaredElementInfo DeclaredElementInfo
    {
      get { return myElementInfo; }
    }

    public override DeclaredElementType GetSymbolType()
    {
      return myElementInfo.GetSymbolType();
    }

    public AccessRights GetAccessRights()
    {
      return myElementInfo.GetAccessRights();
    }

    /// <summary>
    /// Always true for cached infos, whatever element they describe.
    /// </summary>
    public override bool IsStatic { get { return true; } }

    public override string QualifiedName
    {
      get { return myElementInfo.QualifiedName; }
    }

    public override string ShortName
    {
      get { return myElementInfo.ShortName; }
    }

    public JetBrains.MelbeTra.ProjectModel.IModule Module
    {
      get { return myElementInfo.Module; }
    }

  }

  /// <summary>
  /// Wraps a declared element directly and serves as its own element info.
  /// </summary>
  internal class DeclaredElementSymbolInfo : SymbolInfoBase, IDeclaredElementInfo, IModifiersOwner
  {
    /// <summary>
    /// Drives equality and hashing. Most members dereference it without a null check, so nearly
    /// every query needs a non-null element.
    /// </summary>
    private IDeclaredElement myDeclaredElement;

    public DeclaredElementSymbolInfo(IDeclaredElement declaredElement, SymbolInfoBase overridenInfo)
      : base(overridenInfo)
    {
      myDeclaredElement = declaredElement;
    }

    public override IDeclaredElement GetDeclaredElement()
    {
      return myDeclaredElement;
    }

    public override IDeclaredElementInfo DeclaredElementInfo
    {
      get { return this; }
    }

    public override DeclaredElementType GetSymbolType()
    {
      return myDeclaredElement.GetElementType();
    }

    public AccessRights GetAccessRights()
    {
      ITypeMember typeMember = myDeclaredElement as ITypeMember;
      // Any element that is not an ITypeMember reports AccessRights.NONE.
      return typeMember != null ? typeMember.GetAccessRights() : AccessRights.NONE;
    }

    /// <summary>
    /// Namespaces and types count as static; members count only when declared static.
    /// </summary>
    public override bool IsStatic
    {
      get
      {
        return myDeclaredElement is INamespace ||
          myDeclaredElement is ITypeElement ||
          myDeclaredElement is ITypeMember && ((ITypeMember)myDeclaredElement).IsStatic;
      }
    }

    /// <summary>
    /// Hashes the wrapped element so that the hash code stays consistent with Equals below.
    /// </summary>
    public override int GetHashCode()
    {
      return myDeclaredElement.GetHashCode();
    }

    public override string ShortName
    {
      get { return myDeclaredElement.ShortName; }
    }

    public override string QualifiedName
    {
      get
      {
        // Only type elements and namespaces have a qualified name here; any other element, such as
        // a method or a local, yields null.
        ITypeElement declaration = myDeclaredElement as ITypeElement;
        if (declaration != null) return declaration.QualifiedName;

        INamespace resolveElement = myDeclaredElement as INamespace;
        if (resolveElement != null) return resolveElement.QualifiedName;

        return null;
      }
    }

    /// <summary>
    /// Equality and hash code both go by the wrapped element, so two wrappers of one element are
    /// equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == this) return true;
      DeclaredElementSymbolInfo s = obj as DeclaredElementSymbolInfo;

      return s != null && myDeclaredElement.Equals(s.myDeclaredElement);
    }

    public JetBrains.MelbeTra.ProjectModel.IModule Module
    {
      get { return SharedImplUtil.GetModule(myDeclaredElement); }
    }

    public JetBrains.MelbeTra.ProjectModel.IProjectItem ProjectItem
    {
      get
      {
        // Namespaces return null before their declarations are queried.
        if (myDeclaredElement is INamespace) return null;

        IDeclaration[] declarations = myDeclaredElement.GetDeclarations();
        // A project item is given only for elements with exactly one declaration; partial or
        // declaration-less elements yield null.
        if (declarations.Length != 1) return null;

        IFile file = declarations[0].GetContainingFile();
        // A declaration that has no containing file also yields null.
        return file == null ? null : file.ProjectItem;
      }
    }

    public PsiManager GetManager()
    {
      return myDeclaredElement.GetManager();
    }

    public bool IsTypeMember
    {
      get { return myDeclaredElement is ITypeMember; }
    }

    public bool IsTypeElement
    {
      get { return myDeclaredElement is ITypeElement; }
    }

    public bool IsVariable
    {
      get { return myDeclaredElement is IVariable; }
    }

    public bool IsInvocable
    {
      get { return myDeclaredElement is IInvocable; }
    }

    /// <summary>
    /// The containing type takes precedence; the namespace is returned only for a top-level type
    /// element.
    /// </summary>
    public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      // For a member of a nested class, the nested class is returned, not its namespace. A
      // non-type element with no containing type, or a top-level type with no namespace, yields
      // null.
      if (myDeclaredElement.GetContainingType() != null)
        return new DeclaredElementInfo(myDeclaredElement.GetContainingType());

      if (myDeclaredElement is ITypeElement)
      {
        INamespace ns = ((ITypeElement)myDeclaredElement).GetContainingNamespace();
        if (ns != null) return new DeclaredElementInfo(ns);
      }

      return null;
    }

    // IModifiersOwner implementation

    public bool IsAbstract
    {
      // Each IModifiersOwner property below follows the same pattern: it is false for elements
      // that are not ITypeMember and otherwise defers to the member's own flag.
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsAbstract;
      }
    }

    public bool IsSealed
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsSealed;
      }
    }

    public bool IsVirtual
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsVirtual;
      }
    }

    public bool IsOverride
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsOverride;
      }
    }

    public bool IsReadonly
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsReadonly;
      }
    }

    public bool IsExtern
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsExtern;
      }
    }

    public bool IsUnsafe
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsUnsafe;
      }
    }

    public bool IsVolatile
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsVolatile;
      }
    }

    public bool IsOverridable
    {
      get
      {
        ITypeMember typeMember = myDeclaredElement as ITypeMember;
        return typeMember != null && typeMember.IsOverridable;
      }
    }
  }

  /// <summary>
  /// Shared table that never holds symbols; filtering returns the same instance.
  /// </summary>
  internal class EmptySymbolTable : ISymbolTable
  {
    /// <summary>
    /// Returns EMPTY directly and is consistent with IsEmpty, which is true for every name.
    /// </summary>
    public IResolveResult GetResolveResult(string name)
    {
      return ResolveResult.EMPTY;
    }

    public ISymbolInfo GetSymbolInfo(string name)
    {
      return null;
    }

    public ISymbolInfo[] GetAllSymbolInfos(string name)
    {
      return EMPTY_INFO_ARRAY;
    }

    public bool HasAmbiguity(string name)
    {
      return false;
    }

    public bool IsEmpty(string name)
    {
      return true;
    }

    public string[] Names(string prefix)
    {
      return EMPTY_STRING_ARRAY;
    }

    /// <summary>
    /// Filtering cannot add symbols, so handing back the same instance keeps every filtered view of
    /// the empty table the singleton.
    /// </summary>
    public ISymbolTable Filter(ISymbolFilter filter)
    {
      return this;
    }

    public ISymbolTable Filter(string name, ISymbolFilter[] filters)
    {
      return this;
    }

    /// <summary>
    /// The private constructor makes INSTANCE the only instance.
    /// </summary>
    private EmptySymbolTable() { }

    /// <summary>
    /// These zero-length arrays are shared, so every call returns the same array objects rather
    /// than allocating new ones.
    /// </summary>
    private static ISymbolInfo[] EMPTY_INFO_ARRAY = new ISymbolInfo[0];
    private static string[] EMPTY_STRING_ARRAY = new string[0];
    public static ISymbolTable INSTANCE = new EmptySymbolTable();
  }
}
