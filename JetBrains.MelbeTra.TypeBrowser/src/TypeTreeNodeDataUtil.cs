/*
 * Turns a declarations cache into the top-level namespace nodes under a project or assembly node.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal sealed class TypeTreeNodeDataUtil
  {
    private TypeTreeNodeDataUtil()
    {
    }

    /// <summary>
    /// Walks every short name in the cache and every element under it, keeping the containing
    /// namespace of each type that passes the internals filter. A namespace whose types are all
    /// hidden gets no node. The global namespace, met as a null containing namespace, is added once
    /// and first as a null-namespace node. The rest follow in set order.
    /// </summary>
    public static ICollection BuildNamespaces(IDeclarationsCache cache, TypeTreeBuilder builder)
    {
      bool globalNamespaceAdded = false;
      HashSet namespaces = new HashSet();

      foreach (string shortName in cache.GetAllShortNames())
      {
        foreach (IDeclaredElementInfo element in cache.GetElementsByShortName(shortName))
        {
          ITypeElement typeElement = element.GetDeclaredElement() as ITypeElement;
          if (typeElement == null) // not a type
            continue;
          if (!ViewOptions.Instance.ShowAssemblyInternals && builder.IsAssemblyInternal(typeElement))
            continue;

          INamespace typeNamespace = typeElement.GetContainingNamespace();
          if (typeNamespace == null)
            globalNamespaceAdded = true;
          else
            namespaces.Add(typeNamespace);
        }
      }

      ArrayList result = new ArrayList();
      if (globalNamespaceAdded)
        result.Add(new NamespaceNodeData(builder, cache, null));

      foreach (INamespace ns in namespaces)
        result.Add(new NamespaceNodeData(builder, cache, ns));

      return result;
    }
  }
}
