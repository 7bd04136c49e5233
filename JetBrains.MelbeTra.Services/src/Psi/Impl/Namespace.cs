/*
 * Represents a namespace as a declared element identified by its qualified name, and keeps a
 * registry of its per-module parts. NamespaceHashtable maps each module to a table from qualified
 * name to NamespacePart. It also holds a WeakHashtable from qualified name to Namespace, so parts
 * created for one name share the Namespace cached for it. Namespace reads that registry through
 * PsiManagerImpl to see which modules contribute to it, and asks the symbol cache for its
 * declarations.
 */
using System.Xml;

namespace JetBrains.MelbeTra.Psi.Impl
{
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Util;
  using System.Collections;
  using JetBrains.MelbeTra.Psi.Caches;

  internal class Namespace : INamespace, IDeclaredElement
  {
    internal Namespace(string fullName, PsiManager manager)
    {
      myFullName = fullName;
      myManager = manager;
    }

    internal PsiManager Manager
    {
      get
      {
        return myManager;
      }
    }

    public string QualifiedName
    {
      get
      {
        return myFullName;
      }
    }

    /// <summary>
    /// True when any part of this namespace belongs to a module that is an IAssembly;
    /// GetAccessibilityDomain passes this flag on.
    /// </summary>
    public bool HasNonSourceMembers
    {
      get
      {
        NamespacePart[] namespaceParts = ((PsiManagerImpl) myManager).NamespaceTable.GetNamespaceParts(this);
        foreach (NamespacePart namespacePart in namespaceParts)
        {
          if (namespacePart.Module is IAssembly)
            return true;
        }
        return false;
      }
    }

    public IDeclaredElementInfo[] GetNestedElements(IDeclarationsCache cache)
    {
      return cache.GetElementsAtQualifiedName(QualifiedName);
    }

    public IDeclaration[] GetDeclarations()
    {
      return Psi.Impl.Caches.SymbolCache.GetInstance(myManager.Solution).GetDeclarations(this);
    }

    public string ShortName
    {
      get
      {
        return StringUtil.ShortName(myFullName);
      }
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      return new GlobalAccessibilityDomain(myManager.Solution, HasNonSourceMembers);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.NAMESPACE;
    }

    public PsiManager GetManager()
    {
      return myManager;
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitNamespace(this);
    }

    public ITypeElement GetContainingType()
    {
      return null;
    }

    /// <summary>
    /// A namespace always reports itself valid, and GetContainingType above always returns null.
    /// </summary>
    public bool IsValid()
    {
      return true;
    }

    public bool IsSynthetic() { return false; }

    /// <summary>
    /// Returns the documentation of the first declaration that has any, in the order the symbol
    /// cache returns them, or null when none does.
    /// </summary>
    public XmlNode GetXMLDoc(bool inherit)
    {
      foreach (IDeclaration decl in GetDeclarations())
      {
        XmlNode node = decl.GetXMLDoc(inherit);
        if (node != null)
          return node;
      }
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return XMLDocUtil.ExtractSummary(GetXMLDoc(inherit));
    }

    public override string ToString()
    {
      return "Namespace(qualifiedName:" + QualifiedName + ")";
    }

    string myFullName;
    PsiManager myManager;
  }

  internal class NamespaceHashtable
  {

    /// <summary>
    /// Creates and caches the Namespace for a name on first request. Later calls with that name
    /// return the cached object while it is present, even if a different manager is passed.
    /// </summary>
    private Namespace GetNamespace(PsiManager manager, string fullName)
    {
      Namespace result = (Namespace)myNamespaces[fullName];
      if (result == null) {
        result = new Namespace(fullName, manager);
        myNamespaces[fullName] = result;
      }
      return result;
    }

    /// <summary>
    /// Creates the per-module name table on first request.
    /// </summary>
    private Hashtable GetProjectInstances(IModule module)
    {
      Hashtable projectInstances = (Hashtable)myNamespacePartsMap[module];
      if (projectInstances == null) {
        projectInstances = new Hashtable();
        myNamespacePartsMap[module] = projectInstances;
      }

      return projectInstances;
    }

    /// <summary>
    /// Returns the part for fullName in module, creating it on first request around the shared
    /// Namespace for that name.
    /// </summary>
    private NamespacePart GetNamespacePrivate(IModule module, PsiManager manager, string fullName)
    {
      Hashtable projectInstances = GetProjectInstances(module);

      NamespacePart result = (NamespacePart)projectInstances[fullName];
      if (result == null) {
        Namespace ns = GetNamespace(manager, fullName);
        result = new NamespacePart(ns, module);
        projectInstances[fullName] = result;
      }
      return result;
    }

    internal NamespacePart GetNamespacePart(IProject prj, string fullName)
    {
      return GetNamespacePrivate(prj, PsiManager.GetInstance(prj.GetSolution()), fullName);
    }

    /// <summary>
    /// For a source declaration, the module is the project of its containing file.
    /// </summary>
    internal NamespacePart GetNamespacePart(INamespaceDeclaration nspc, string fullName)
    {
      return GetNamespacePrivate(nspc.GetContainingFile().GetProject(), nspc.GetManager(), fullName);
    }

    internal NamespacePart GetNamespacePart(IAssembly library, PsiManager manager, string fullName)
    {
      return GetNamespacePrivate(library, manager, fullName);
    }

    /// <summary>
    /// Collects the part for ns's name from every module's table; modules without that name add
    /// nothing, so the result may be empty.
    /// </summary>
    internal NamespacePart[] GetNamespaceParts(Namespace ns)
    {
      ArrayList result = new ArrayList();

      string nsName = ns.QualifiedName;
      foreach (Hashtable table in myNamespacePartsMap.Values)
      {
        NamespacePart part = (NamespacePart) table[nsName];
        if (part != null)
        {
          result.Add(part);
        }
      }
      return (NamespacePart[]) result.ToArray(typeof(NamespacePart));
    }

    /// <summary>
    /// Drops every part belonging to the project; Namespace objects in the name table are left as
    /// they are.
    /// </summary>
    internal void Remove(IProject prj)
    {
      myNamespacePartsMap.Remove(prj);
    }

    /// <summary>
    /// Returns the shared Namespace for the declaration's qualified name, not a module part.
    /// </summary>
    public INamespace GetRoamingNamespace(INamespaceDeclaration decl)
    {
      string qname = decl.QualifiedName;
      return GetNamespace(decl.GetManager(), qname);
    }

    public INamespace GetRoamingNamespace(string qname, PsiManager manager)
    {
      return GetNamespace(manager, qname);
    }

    Hashtable myNamespacePartsMap = new Hashtable(); //module => [qualifiedname => NamespacePart]

    WeakHashtable myNamespaces = new WeakHashtable(); //qualifiedName => Namespace
  }

}
