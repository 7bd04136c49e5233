/*
 * Exposes a declared element through the symbol-info and modifier interfaces using pooled wrapper
 * objects, keeps a name-keyed symbol table in which a newer binding shadows an older one, and
 * caches which symbol-table owners have been stored. ReusableSymbolInfo objects come from a shared
 * stack through GetInstance and go back through Release, which unbinds them. SymbolTable keeps one
 * chain per name, linked through OverridenInfo, plus a per-scope list of the names each scope
 * added, so RemoveSymbols can pop those entries again. Removal always pops the head of a name's
 * chain, so scopes must be removed in reverse order of addition for each name to return to its
 * earlier binding.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class ReusableSymbolInfo : SymbolInfoBase, IDeclaredElementInfo, IModifiersOwner
  {
    /// <summary>
    /// Pops a released instance when the pool is non-empty, otherwise creates one, then binds it to
    /// element; the caller holds the result until it passes it to Release.
    /// </summary>
    public static ReusableSymbolInfo GetInstance(IDeclaredElement element)
    {
      ReusableSymbolInfo result;
      lock (myInstancesStack)
      {
        if (myInstancesStack.Count > 0)
          result = (ReusableSymbolInfo) myInstancesStack.Pop();
        else
          result = new ReusableSymbolInfo();

        result.SetDeclaredElement(element);
      }
      return result;
    }

    /// <summary>
    /// The element is cleared before the push so the pool keeps no reference to it; info must not
    /// be used afterwards, because a later GetInstance may hand the same object out bound to
    /// another element.
    /// </summary>
    public static void Release(ReusableSymbolInfo info)
    {
      lock (myInstancesStack)
      {
        info.SetDeclaredElement(null);
        myInstancesStack.Push(info);
      }
    }

    /// <summary>
    /// Shared by every caller and guarded by locking on itself; nothing shrinks it, so it grows to
    /// the largest number of instances that were released.
    /// </summary>
    private static Stack myInstancesStack = new Stack();

    /// <summary>
    /// Private so instances come only from GetInstance; the base gets null and the element is held
    /// in myDeclaredElement instead.
    /// </summary>
    private ReusableSymbolInfo() : base(null)
    {
    }

    private void SetDeclaredElement(IDeclaredElement declaredElement)
    {
      myDeclaredElement = declaredElement;
    }

    public override IDeclaredElement GetDeclaredElement()
    {
      return myDeclaredElement;
    }

    public override IDeclaredElementInfo DeclaredElementInfo
    {
      // The object itself serves as the element info, since the class implements
      // IDeclaredElementInfo.
      get { return this; }
    }

    public override DeclaredElementType GetSymbolType()
    {
      return myDeclaredElement.GetElementType();
    }

    public AccessRights GetAccessRights()
    {
      ITypeMember typeMember = myDeclaredElement as ITypeMember;
      return typeMember == null ? AccessRights.NONE : typeMember.GetAccessRights();
    }

    private IDeclaredElement myDeclaredElement;

    public override bool IsStatic
    {
      get
      {
        // Namespaces and type elements count as static; any other element is static only when it
        // is a type member marked static.
        return myDeclaredElement is INamespace ||
          myDeclaredElement is ITypeElement ||
          (myDeclaredElement is ITypeMember &&
           ((ITypeMember) myDeclaredElement).IsStatic);
      }
    }

    public override int GetHashCode()
    {
      // Hash and equality follow the wrapped element, so two pooled instances bound to the same
      // element compare equal; both dereference the element and fail on a released instance.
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
        // Only type elements and namespaces report a qualified name; members and other elements
        // yield null.
        if (myDeclaredElement is ITypeElement)
          return ((ITypeElement) myDeclaredElement).QualifiedName;
        if (myDeclaredElement is INamespace)
          return ((INamespace) myDeclaredElement).QualifiedName;
        return null;
      }
    }

    public override bool Equals(object obj)
    {
      if (obj == this)
        return true;
      ISymbolInfo info = obj as ISymbolInfo;
      return info != null && myDeclaredElement.Equals(info.GetDeclaredElement());
    }

    public IModule Module
    {
      get { return SharedImplUtil.GetModule(myDeclaredElement); }
    }

    public IProjectItem ProjectItem
    {
      get
      {
        // Namespaces get null, and so does any element with zero or several declarations, because
        // no single file's project item can then be chosen.
        if (myDeclaredElement is INamespace)
          return null;

        IDeclaration[] declarations = myDeclaredElement.GetDeclarations();
        if (declarations.Length != 1)
          return null;
        return declarations[0].GetContainingFile().ProjectItem;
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

    public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      // The containing type wins; only an element that is itself a type falls back to its
      // namespace, and anything else without a containing type yields null. The result is a new
      // DeclaredElementInfo, not a pooled instance.
      ITypeElement classOrStructure = myDeclaredElement.GetContainingType();
      if (classOrStructure != null)
        return new DeclaredElementInfo(classOrStructure);
      if (myDeclaredElement is ITypeElement)
      {
        INamespace ns = ((ITypeElement) myDeclaredElement).GetContainingNamespace();
        if (ns != null) return new DeclaredElementInfo(ns);
      }
      return null;
    }

    public bool IsAbstract
    {
      get
      {
        // This and each modifier property below give false for elements that are not type members
        // and otherwise ask the member.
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

  // symbol table impl

  internal class SymbolTable : WritableSymbolTableBase
  {
    /// <summary>
    /// Maps a name to its newest symbol info; older infos for the same name hang off it through
    /// OverridenInfo.
    /// </summary>
    private Hashtable myDeclaredElements = new Hashtable();
    /// <summary>
    /// Maps a scope to the names it added, in order and with repeats, so removal pops the same
    /// number of entries.
    /// </summary>
    private Hashtable myScopeSymbols = new Hashtable();

    protected override ISymbolInfo AddSymbolInternal(string name, IDeclaredElement symbol, IScope scope, int level)
    {
      Logger.Assert(name != null, "couldn't place symbol without name into SymbolTable");
      Logger.Assert(symbol != null, "couldn't place null into SymbolTable");

      // The current head for name becomes the overridden info of the new one; adding "x" twice
      // gives a chain of two and makes HasAmbiguity("x") true.
      DeclaredElementSymbolInfo info = new DeclaredElementSymbolInfo(symbol, (SymbolInfoBase) myDeclaredElements[name]);
      info.Level = level;

      myDeclaredElements[name] = info;
      // Symbols added without a scope are not recorded here, so RemoveSymbols never takes them
      // out.
      if (scope != null)
      {
        ArrayList scopeList = (ArrayList) myScopeSymbols[scope];
        if (scopeList == null)
        {
          scopeList = new ArrayList();
          myScopeSymbols.Add(scope, scopeList);
        }
        scopeList.Add(name);
      }
      return info;
    }

    protected override ISymbolInfo AddSymbolInternal(string name, IDeclaredElementInfo symbol, IScope scope, int level)
    {
      // Same chaining as the overload above, but wraps an existing element info in a CachedInfo;
      // names beginning with "<" are not added and the caller gets null.
      if (name.StartsWith("<"))
        return null;

      Logger.Assert(name != null, "couldn't place symbol without name into SymbolTable");
      Logger.Assert(symbol != null, "couldn't place null into SymbolTable");

      CachedInfo info = new CachedInfo(symbol, (SymbolInfoBase) myDeclaredElements[name]);
      info.Level = level;
      myDeclaredElements[name] = info;
      if (scope != null)
      {
        ArrayList scopeList = (ArrayList) myScopeSymbols[scope];
        if (scopeList == null)
        {
          scopeList = new ArrayList();
          myScopeSymbols.Add(scope, scopeList);
        }
        scopeList.Add(name);
      }
      return info;
    }

    public override void RemoveSymbols(IScope scope)
    {
      // Each recorded name pops one entry, so a scope that added "x" twice removes both; the scope
      // is then forgotten, and calling again for it does nothing.
      ArrayList scopeList = (ArrayList) myScopeSymbols[scope];
      if (scopeList != null)
      {
        foreach (string name in scopeList)
          RemoveSymbol(name);
        myScopeSymbols.Remove(scope);
      }
    }

    private void RemoveSymbol(string name)
    {
      SymbolInfoBase info = (SymbolInfoBase) myDeclaredElements[name];
      // The shadowed info, if any, becomes the head again; otherwise the name disappears, so
      // IsEmpty turns true and Names no longer lists it.
      ISymbolInfo overridenInfo = info.OverridenInfo;
      if (overridenInfo != null)
        myDeclaredElements[name] = overridenInfo;
      else
        myDeclaredElements.Remove(name);
    }

    public override ISymbolInfo GetSymbolInfo(string name)
    {
      return (SymbolInfoBase) myDeclaredElements[name];
    }

    public override bool HasAmbiguity(string name)
    {
      SymbolInfoBase info = (SymbolInfoBase) myDeclaredElements[name];
      // Ambiguous means at least two infos are stacked under the name.
      return info != null && info.OverridenInfo != null;
    }

    public override bool IsEmpty(string name)
    {
      return myDeclaredElements[name] == null;
    }

    public override ISymbolInfo[] GetAllSymbolInfos(string name)
    {
      // First pass counts the chain to size the array, second fills it newest first; an unknown
      // name gives an empty array.
      int count = 0;
      SymbolInfoBase psiSymbolInfo = (SymbolInfoBase) myDeclaredElements[name];
      for (SymbolInfoBase info = psiSymbolInfo; info != null; info = info.OverridenInfo)
        count++;
      ISymbolInfo[] result = new ISymbolInfo[count];
      count = 0;
      for (SymbolInfoBase info = psiSymbolInfo; info != null; info = info.OverridenInfo)
        result[count++] = info;

      return result;
    }

    public override string[] Names(string prefix)
    {
      ArrayList names = new ArrayList();
      // A null prefix returns every name; either way the result is sorted and holds each name
      // once, since table keys are unique.
      if (prefix == null)
        names.AddRange(myDeclaredElements.Keys);
      else
      {
        foreach (string name in myDeclaredElements.Keys)
          if (name.StartsWith(prefix)) names.Add(name);
      }
      names.Sort();
      return (string[]) names.ToArray(typeof (string));
    }
  }

  // cache for our symbol tables
  internal class SymbolTableCache : InternalPsiCache
  {
    public bool Contains(ISymbolTableOwner owner)
    {
      // Put stores the owner as its own value, so Contains reports whether a value is currently
      // held for owner.
      return GetValue(owner) != null;
    }

    public void Put(ISymbolTableOwner owner)
    {
      SetValue(owner, owner);
    }
  }
}
