/*
 * Supplies roots, children and node descriptors to a tree view that can show three kinds of
 * elements: syntax tree nodes, declared elements and a LibraryRoot wrapping the types of one
 * assembly. GetChildren and HasChildren dispatch on the same three cases, and CreateDescriptor
 * uses HasChildren to choose the node icons. The single root comes from the Root setter, which may
 * be given a tree node, a declared element or the object GetAssemblyTree returns.
 */
using System.Collections;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace MelbeTra
{
	internal class PsiTreeStructure: TreeStructure
	{
    private class LibraryRoot
    {
      private ITypeElement[] myTypes;
      public LibraryRoot(ITypeElement[] types)
      {
        myTypes = types;
      }

      public ITypeElement[] Types { get { return myTypes; } }

      public override string ToString()
      {
        return "LibraryRoot";
      }
    }

    private object myRoot;
    public object Root { set { myRoot = value; } }
    
    private bool myShowWhitespaces;
    public bool ShowWhitespaces { set { myShowWhitespaces = value; } }

    public PsiTreeStructure()
    {
    }
    
		public override IList GetRoots()
    {
      // With no root set, the tree is empty rather than showing a null node.
      if (myRoot != null)
        return new object[] { myRoot };
      else
        return new object[] {};
    }

		public override IList GetChildren(object element)
    {
      if (element is ITreeNode)
      {
        ArrayList al = new ArrayList();
        ITreeNode node = (ITreeNode) element;
        // Walks the sibling chain from FirstChild, dropping whitespace nodes unless
        // ShowWhitespaces is set.
        for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
          if (myShowWhitespaces || !(child is IWhitespaceNode))
            al.Add(child);

        return al;
      }
      else if (element is IDeclaredElement)
      {
        return new ChildCollectingVisitor((IDeclaredElement) element).GetChildren();
      }
      else if (element is LibraryRoot)
      {
        return ((LibraryRoot) element).Types;
      }

      // Any other element type fails the assertion and yields null.
      JetBrains.MelbeTra.Util.Logger.Assert(false);
      return null;
    }

    private bool HasChildren(object element)
    {
      if (element is ITreeNode)
      {
        return ((ITreeNode) element).FirstChild != null;
      }
      else if (element is IDeclaredElement)
      {
        // Runs a full visitor pass just to test for at least one child.
        return new ChildCollectingVisitor((IDeclaredElement) element).GetChildren().Count > 0;
      }
      else if (element is LibraryRoot)
      {
        return ((LibraryRoot) element).Types.Length > 0;
      }

      return false;
    }

		public override NodeDescriptor CreateDescriptor(object element, NodeDescriptor parentDescriptor)
    {
      return new PsiNodeDescriptor(element, parentDescriptor, HasChildren(element));
    }
    
    public static object GetAssemblyTree(ISolution solution, string assemblyPath)
    {
      return new LibraryRoot(DebugUtil.GetTypesForAssembly(solution, assemblyPath));
    }

    /// <summary>
    /// Collects the members of a declared element. Accept on the root dispatches to a Visit method,
    /// the type overrides walk the type's members, and VisitDeclaredElement records each visited
    /// element except the root itself.
    /// </summary>
    private class ChildCollectingVisitor: DeclaredElementVisitor
    {
      IDeclaredElement myRoot;
      ArrayList myChildren = new ArrayList();
      public ChildCollectingVisitor(IDeclaredElement root)
      {
        myRoot = root;
        if (root != null)
          root.Accept(this);
      }

      public override void VisitDeclaredElement(IDeclaredElement elem)
      {
        if (elem != myRoot)
          myChildren.Add(elem);
      }

      public ArrayList GetChildren()
      {
        return myChildren;
      }

      private void VisitTypeElement(ITypeElement typeElement)
      {
        // If a member's Accept reaches one of the type overrides, that nested type is recorded and
        // its members are collected into the same flat list.
        VisitDeclaredElement(typeElement);
        foreach(ITypeMember member in typeElement.GetMembers())
          member.Accept(this);
      }

      public override void VisitClass(IClass element)
      {
        VisitTypeElement(element);
      }

      public override void VisitEnum(IEnum element)
      {
        VisitTypeElement(element);
      }

      public override void VisitInterface(IInterface element)
      {
        VisitTypeElement(element);
      }

      public override void VisitStruct(IStruct element)
      {
        VisitTypeElement(element);
      }
    }
	}
}
