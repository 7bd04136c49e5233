/*
 * Finds the members a declared member overrides or implements, and gives each pairing of a
 * namespace with a module a lazily built symbol table. NamespacePart ties a namespace to the
 * project or assembly it is seen from, and its static helpers fetch parts from the solution's
 * namespace table. GetSymbolTable rebuilds the table whenever the manager's symbol table cache no
 * longer holds the part. OverridableMemberImpl matches members by kind and by signature or name.
 * It walks supertypes depth-first to find immediate super members, then walks breadth-first over
 * those results to reach roots or test ancestry.
 */
namespace JetBrains.MelbeTra.Psi.Impl
{
  using System;
  using System.Collections;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.Psi.Impl.Resolve;

  internal class NamespacePart : ISymbolTableOwner
  {
    private IModule myModule;
    private Namespace myNamespace;

    internal NamespacePart(Namespace ns, IModule module)
    {
      myModule = module;
      myNamespace = ns;
    }

    #region Singleton Maintenance

    /// <summary>
    /// Projects and assemblies use different table overloads, and the assembly one also takes the
    /// manager; any other module kind fails the assertion and returns null.
    /// </summary>
    public static NamespacePart GetInstance(IModule module, INamespace nspace)
    {
      PsiManagerImpl manager = PsiManagerImpl.GetInstance(module.GetSolution());
      if (module is IProject)
        return manager.NamespaceTable.GetNamespacePart((IProject)module, nspace.QualifiedName);
      else if (module is IAssembly)
        return manager.NamespaceTable.GetNamespacePart((IAssembly)module, manager, nspace.QualifiedName);

      Logger.Assert(false);
      return null;
    }

    public static INamespace GetNamespace(IProject prj, string fullName)
    {
      return PsiManagerImpl.GetInstance(prj.GetSolution()).NamespaceTable.GetNamespacePart(prj, fullName).Namespace;
    }

    public static INamespace GetNamespace(INamespaceDeclaration nspc, string fullName)
    {
      return ((PsiManagerImpl)nspc.GetManager()).NamespaceTable.GetNamespacePart(nspc, fullName).Namespace;
    }

    public static INamespace GetNamespace(IAssembly library, PsiManager manager, string fullName)
    {
      return ((PsiManagerImpl)manager).NamespaceTable.GetNamespacePart(library, manager, fullName).Namespace;
    }

    public static void RemoveInstances(IProject prj)
    {
      PsiManagerImpl.GetInstance(prj.GetSolution()).NamespaceTable.Remove(prj);
    }

    #endregion

    public IModule Module { get { return myModule; } }

    public INamespace Namespace { get { return myNamespace; } }

    #region Implementation of ISymbolTableOwner

    /// <summary>
    /// Only valid while the manager's SymbolTableCache contains this part, so read it through
    /// GetSymbolTable and not directly.
    /// </summary>
    ISymbolTable mySymbolTable = null;

    public ISymbolTable GetSymbolTable()
    {
      SymbolTableCache cache = ((PsiManagerImpl)myNamespace.Manager).SymbolTableCache;
      // Cache membership acts as the validity flag: once the cache drops this part, the next call
      // builds a fresh table from the namespace and module and registers the part again.
      if (!cache.Contains(this))
      {
        mySymbolTable = ResolveUtil.CreateSymbolTableByNamespace(myNamespace, myModule);
        cache.Put(this);
      }
      return mySymbolTable;
    }

    #endregion
  }

  internal abstract class OverridableMemberImpl
  {
    /// <summary>
    /// Members match only when their element types are equal: indexers and methods compare
    /// signatures, properties and events compare short names, and any other kind never matches, so
    /// a method F and a property F are unrelated.
    /// </summary>
    public static bool CompareOverridableMembers(IOverridableMember m1, IOverridableMember m2)
    {
      DeclaredElementType type1 = m1.GetElementType();
      DeclaredElementType type2 = m2.GetElementType();

      if (type1 == type2)
      {
        switch(type1)
        {
          case DeclaredElementType.INDEXER:
          case DeclaredElementType.METHOD:
            return ((IInvocable)m1).Signature.Equals(((IInvocable)m2).Signature);
          case DeclaredElementType.PROPERTY:
          case DeclaredElementType.EVENT:
            return m1.ShortName == m2.ShortName;
        }
      }
      return false;
    }

    /// <summary>
    /// Looks only at the type's own members; returns the shared empty array when nothing matches.
    /// </summary>
    public static IOverridableMember[] FindOverridableInTypeByExample(ITypeElement type, IOverridableMember origin)
    {
      ArrayList list = new ArrayList();
      foreach (ITypeMember member in type.GetMembers())
      {
        IOverridableMember m = member as IOverridableMember;
        if ((m != null) && CompareOverridableMembers(m, origin))
          list.Add(m);
      }
      if (list.Count > 0)
        return ((IOverridableMember[])list.ToArray(typeof(IOverridableMember)));

      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    /// <summary>
    /// Depth-first over the supertype graph, adding the first match from each interface not in
    /// ignored; visited stops a base shared by two paths from being searched twice, and
    /// non-interface types are passed through without contributing.
    /// </summary>
    private static void FindMembersInSuperInterfaces(IOverridableMember member, ITypeElement type, 
      HashSet visited, ArrayList results, HashSet ignored)
    {
      visited.Add(type);

      if ((type is IInterface) && !ignored.Contains(type))
      {
        IOverridableMember[] found = FindOverridableInTypeByExample(type, member);
        if (found.Length > 0)
          results.Add(found[0]);
      }

      foreach (IDeclaredType superType in type.GetSuperTypes())
      {
        ITypeElement super = superType.GetTypeElement();
        if ((super != null) && !visited.Contains(super))
          FindMembersInSuperInterfaces(member, super, visited, results, ignored);
      }
    }

    /// <summary>
    /// For each new immediate inheritor, explicitly qualified matches add their interface to that
    /// inheritor's ignore set, and a match with AccessRights.NONE ends the search there; otherwise
    /// the inheritor's supertype interfaces are searched and the walk continues into its own
    /// inheritors.
    /// </summary>
    private static void FindQuasiSupers(IOverridableMember member, ITypeElement type, HashSet visited, ArrayList results)
    {
      foreach (ITypeElement inheritor in member.GetManager().Finder.FindImmediateInheritors(
        type, member.GetAccessibilityDomain(), JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE))
      {
        if (!visited.Contains(inheritor))
        {
          visited.Add(inheritor);
          HashSet ignore = new HashSet();
          bool hasOwnImplementation = false;
          foreach (IOverridableMember m in FindOverridableInTypeByExample(inheritor, member))
          {
            if (m.QualifyingInterfaceType != null)
            {
              ITypeElement te = m.QualifyingInterfaceType.GetTypeElement();
              if (te != null)
                ignore.Add(te);
            }
            else if (m.GetAccessRights() == AccessRights.NONE)
              hasOwnImplementation = true;
          }
          if (!hasOwnImplementation)
          {
            FindMembersInSuperInterfaces(member, inheritor, visited, results, ignore);
            FindQuasiSupers(member, inheritor, visited, results);
          }
        }
      }
    }
    #region GetImmediateSuperMembers Auxiliaries

    private static void FindSuperMembersInSuperTypes(IOverridableMember member, ITypeElement type, 
      ArrayList results, HashSet visited, HashSet ignore)
    {
      foreach (IDeclaredType superType in type.GetSuperTypes())
      {
        ITypeElement super = superType.GetTypeElement();
        if ((super != null) && !visited.Contains(super))
        {
          // A member that is not an override skips base classes, so only interfaces and other
          // non-class supertypes can supply its super members.
          if (member.IsOverride || !(super is IClass))
            FindSuperMembersInType(member, super, results, visited, ignore);
        }
      }
    }
    
    private static void FindSuperMembersInType(IOverridableMember member, ITypeElement type, 
      ArrayList results, HashSet visited, HashSet ignore)
    {
      visited.Add(type);
      foreach (IOverridableMember m in FindOverridableInTypeByExample(type, member))
      {
        if (type is IInterface)
        {
          // Interface members count only when the searching member is public (an implicit
          // implementation) and the interface is not already explicitly implemented lower down.
          if (!ignore.Contains(type) && member.GetAccessRights() == AccessRights.PUBLIC)
            results.Add(m);
        }
        else if (m.QualifyingInterfaceType != null)
        {
          ITypeElement qualifyingType = m.QualifyingInterfaceType.GetTypeElement();
          if (qualifyingType != null)
            ignore.Add(qualifyingType);
        }
        else
        {
          // The first ordinary match in a non-interface type ends this branch, whether or not it
          // is reported, so nothing above it is searched; it is reported only if it is overridable
          // and member is an override.
          if (m.IsOverridable && member.IsOverride)
            results.Add(m);
          return;
        }
      }
      FindSuperMembersInSuperTypes(member, type, results, visited, ignore);
    }

    public static IOverridableMember[] GetImmediateSuperMembers(IOverridableMember member, bool searchQuasi)
    {
      if (member.IsStatic)
        return EmptyArray.OVERRIDABLE_MEMBER;
      ArrayList results = new ArrayList();
      ITypeElement type = member.GetContainingType();
      if (type == null)
        return EmptyArray.OVERRIDABLE_MEMBER;
      if (member.QualifyingInterfaceType != null)
      {
        if ((type is IClass) || (type is IStruct))
        {
          ITypeElement typeToSearch = member.QualifyingInterfaceType.GetTypeElement();
          if ((typeToSearch != null) && SharedImplUtil.IsSubtypeOfType(type, typeToSearch))
          {
            IOverridableMember[] found = FindOverridableInTypeByExample(typeToSearch, member);
            if (found.Length > 0)
              results.Add(found[0]);
          }
        }
      }
      else if (!(type is IInterface))
      {
        // Interfaces the containing type implements explicitly are collected first, so the
        // implicit member is not reported as implementing them.
        HashSet ignore = new HashSet();
        foreach (IOverridableMember m in FindOverridableInTypeByExample(type, member))
          if (m.QualifyingInterfaceType != null)
          {
            ITypeElement qualifyingType = m.QualifyingInterfaceType.GetTypeElement();
            if (qualifyingType != null)
              ignore.Add(qualifyingType);
          }
        HashSet visited = new HashSet();
        visited.Add(type);
        FindSuperMembersInSuperTypes(member, type, results, visited, ignore);
        // Quasi search runs only for classes and for members whose access rights are NONE.
        if (searchQuasi && (type is IClass) && (member.GetAccessRights() == AccessRights.NONE))
          FindQuasiSupers(member, type, visited, results);
      }
      if (results.Count > 0)
        return ((IOverridableMember[])results.ToArray(typeof(IOverridableMember)));
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    #endregion

    /// <summary>
    /// Only the first step uses searchQuasi; after that, any member with no immediate super members
    /// becomes a root. The set merges a root reached along two paths, and if member itself has no
    /// supers, the result is empty rather than member.
    /// </summary>
    public static IOverridableMember[] GetRootSuperMembers(IOverridableMember member, bool searchQuasi)
    {
      Queue queue = new Queue();
      HashSet roots = new HashSet();

      foreach (IOverridableMember m in GetImmediateSuperMembers(member, searchQuasi))
        queue.Enqueue(m);

      while (queue.Count > 0)
      {
        IOverridableMember m = queue.Dequeue() as IOverridableMember;
        IOverridableMember[] localSuper = GetImmediateSuperMembers(m, false);
        if (localSuper.Length > 0)
        {
          foreach (IOverridableMember m1 in localSuper)
            queue.Enqueue(m1);
        }
        else
          roots.Add(m);
      }

      if (roots.Count > 0)
        return ((IOverridableMember[])roots.ToArray(typeof(IOverridableMember)));
      return EmptyArray.OVERRIDABLE_MEMBER;
    }


    /// <summary>
    /// Rejects a member compared with itself and pairs that fail CompareOverridableMembers, then
    /// walks up from derived breadth-first with includeQuasi at every step; a match is found by
    /// reference equality with super.
    /// </summary>
    public static bool IsSuperMemberFor(IOverridableMember super, IOverridableMember derived, bool includeQuasi)
    {
      if (!CompareOverridableMembers(super, derived) || (super == derived))
        return false;
      Queue queue = new Queue();
      queue.Enqueue(derived);
      while (queue.Count > 0)
      {
        IOverridableMember[] localSuper = GetImmediateSuperMembers(queue.Dequeue() as IOverridableMember, includeQuasi);
        foreach (IOverridableMember m1 in localSuper)
        {
          if (m1 == super)
            return true;
          queue.Enqueue(m1);
        }
      }
      return false;
    }
  }
}
