/*
 * Fills a tree control with the solution's modules, namespaces and types, and finds the tree node
 * for a given type element. NavigateToType follows the path the tree shows: module, then
 * namespace, then an optional kind group, then each enclosing type down to the target. It expands
 * every node it passes. The search assumes ViewOptions.GroupTypesByKind matches how the tree was
 * last built, which is why TypeBrowserControl rebuilds before navigating after an option change.
 */
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class TypeTreeBuilder : TreeBuilder
  {
    private readonly ISolution mySolution;

    public TypeTreeBuilder(ISolution solution, IAbstractTreeControl control)
    {
      mySolution = solution;

      // myRoot is set before the AbstractTreeBuilder that receives this builder is created, and
      // the tree is filled at once.
      myRoot = new SolutionNodeData(this, mySolution);

      myTreeBuilder = new AbstractTreeBuilder(control, this, this, false);
      myTreeBuilder.NodeComparer = new TreeNodeDataComparer(myTreeBuilder);
      myTreeBuilder.UpdateAll();
    }

    /// <summary>
    /// Returns null as soon as one step of the path has no matching node; nodes expanded before
    /// that point stay expanded.
    /// </summary>
    public IAbstractTreeNode NavigateToType(IAbstractTreeNode rootNode, ITypeElement element)
    {
      IAbstractTreeNode moduleNode = NavigateToModule(rootNode, SharedImplUtil.GetModule(element));
      if (moduleNode == null)
        return null;
      moduleNode.Expanded = true;

      IAbstractTreeNode namespaceNode = NavigateToNamespace(moduleNode, element.GetContainingNamespace());
      if (namespaceNode == null)
        return null;
      namespaceNode.Expanded = true;

      // The stack holds the type and its enclosing types with the outermost on top. For
      // Outer.Inner, Inner is pushed and then Outer, so Peek gives Outer, whose kind selects the
      // group, and the pops below descend through Outer and then Inner.
      Stack types = new Stack();
      for (; element != null; element = element.GetContainingType())
        types.Push(element);

      IAbstractTreeNode classNode = null;

      if (ViewOptions.Instance.GroupTypesByKind)
      {
        foreach (IAbstractTreeNode node in namespaceNode.Children)
        {
          TypeKindGroupNodeData type = myTreeBuilder.ItemByNode(node) as TypeKindGroupNodeData;
          if (type != null && type.ElementType == ((ITypeElement)types.Peek()).GetElementType())
          {
            classNode = node;
            break;
          }
        }
      }
      else
      {
        classNode = namespaceNode;
      }

      if (classNode == null)
        return null;
      classNode.Expanded = true;

      // The do-while body always runs at least once because the stack holds at least the target
      // type.
      IAbstractTreeNode node2 = classNode;
      do
      {
        ITypeElement type = (ITypeElement)types.Pop();
        node2 = NavigateToTypeInternal(node2, type);
        if (node2 == null)
          return null;
        node2.Expanded = true;
      } while (types.Count > 0);
      return node2;
    }

    private IAbstractTreeNode NavigateToModule(IAbstractTreeNode root, IModule module)
    {
      foreach (IAbstractTreeNode node in root.Children)
      {
        ProjectModelElementNodeData data = myTreeBuilder.ItemByNode(node) as ProjectModelElementNodeData;
        if (data != null && data.ProjectModelElement.Equals(module))
        {
          return node;
        }
      }
      return null;
    }

    private IAbstractTreeNode NavigateToNamespace(IAbstractTreeNode root, INamespace ns)
    {
      foreach (IAbstractTreeNode node in root.Children)
      {
        NamespaceNodeData data = myTreeBuilder.ItemByNode(node) as NamespaceNodeData;
        if (data != null)
        {
          // A null namespace matches only a node whose namespace is also null; otherwise Equals
          // decides.
          if ((data.Namespace == null && ns == null) || (data.Namespace != null && data.Namespace.Equals(ns)))
          {
            return node;
          }
        }
      }
      return null;
    }

    private IAbstractTreeNode NavigateToTypeInternal(IAbstractTreeNode root, ITypeElement element)
    {
      foreach (IAbstractTreeNode node in root.Children)
      {
        TypeNodeData data = myTreeBuilder.ItemByNode(node) as TypeNodeData;
        if (data != null && data.TypeElement.Equals(element))
        {
          return node;
        }
      }

      return null;
    }
  }
}
