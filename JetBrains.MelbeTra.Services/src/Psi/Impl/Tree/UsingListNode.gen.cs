/*
 * Implements the list node that holds the using directives of a file or of a namespace body.
 * GetChildRole gives both directive kinds, type codes 282 and 284, the single import role 35, so
 * Imports returns alias and namespace directives together.
 */
using JetBrains.MelbeTra.Lexing;
#pragma warning disable 108

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Shell;
  internal class UsingListStub : CompositeElement, IUsingListNode, ITreeNode
  {
    public const ChildRole IMPORT = (ChildRole) 35;
    internal UsingListStub() : base(283) { }
    
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitUsingListNode(this);
    }
    
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type) {
        case 282: return (ChildRole) 35;
        case 284: return (ChildRole) 35;
      }
      return ChildRole.NONE;
    }
    public IUsingDirectiveNode[] Imports { get {
      return (IUsingDirectiveNode[]) this.FindChildrenByRole((ChildRole) (short) 35, EmptyArrays.EMPTY_IUsingDirectiveNode);
    } }
    public IFileNode ContainingFileInternal { get {
      CompositeElement node = this;
      // Returns the parent as a file node only when the parent is a FileStub that holds this list
      // in its role 35; any other parent gives null.
      if (node.parent is FileStub) {
        if (node.parent.GetChildRole(node) != (ChildRole) 35) return null;
        node = node.parent;
      } else return null;
      return (IFileNode) node;
    } }
    public INamespaceDeclarationNode ContainingNamespaceInternal { get {
      CompositeElement node = this;
      if (node.parent is NamespaceBodyStub) {
        if (node.parent.GetChildRole(node) != (ChildRole) 36) return null;
        node = node.parent;
      } else return null;
      // The namespace declaration is reached in two steps: the list must sit in role 36 of a
      // NamespaceBodyStub, and that body in the CSHARP_BLOCK role of a NamespaceDeclarationStub;
      // either mismatch gives null.
      if (node.parent is NamespaceDeclarationStub) {
        if (node.parent.GetChildRole(node) != ChildRole.CSHARP_BLOCK) return null;
        node = node.parent;
      } else return null;
      return (INamespaceDeclarationNode) node;
    } }
    
    public override string ToString() {
      return "IUsingList";
    }

    public IUsingDirectiveNode AddImportBefore(IUsingDirectiveNode param, IUsingDirectiveNode anchor)
    {
      // Insertion goes through ChildRoleUtil relative to an existing directive, passing
      // ChildRole.NONE as the role.
      return (IUsingDirectiveNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.NONE);
    }

    public IUsingDirectiveNode AddImportAfter(IUsingDirectiveNode param, IUsingDirectiveNode anchor)
    {
      return (IUsingDirectiveNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.NONE);
    }

    public void RemoveImport(IUsingDirectiveNode param)
    {
      ChildRoleUtil.Remove(param);
    }
  }
}
