/*
 * Implements the syntax-tree node for a using namespace directive: keyword, namespace reference
 * and semicolon. It accepts both the element visitor and the tree-node visitor, and GetChildRole
 * maps child type codes to the roles read by the getters. SetImportedNamespace finds the reference
 * slot after the keyword and fills, replaces or deletes it while holding a write lock cookie.
 */
#pragma warning disable 108

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Shell;
  internal class UsingNamespaceDirectiveStub : CompositeElement, IUsingNamespaceDirectiveNode, IUsingDirectiveNode, ITreeNode, IUsingNamespaceDirective, IUsingDirective, IElement
  {
    public const ChildRole KEYWORD = (ChildRole) 35;
    public const ChildRole CSHARP_NAMESPACE_REFERENCE = ChildRole.CSHARP_NAMESPACE_REFERENCE;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    /// <summary>
    /// Type code 284, which UsingListStub places in its import role alongside alias directives.
    /// </summary>
    internal UsingNamespaceDirectiveStub() : base(284) { }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitUsingNamespaceDirective(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitUsingNamespaceDirectiveNode(this);
    }
    
    public override ChildRole GetChildRole(TreeElement child)
    {
      short tokenType;
      switch (tokenType = child.type) {
        case 95: return ChildRole.CSHARP_SEMICOLON;
        case 84: return (ChildRole) 35;
      }
      // Type 255 gets the namespace-reference role here, while the alias directive gives the same
      // code its CSHARP_TYPE role.
      if (tokenType == 255) return ChildRole.CSHARP_NAMESPACE_REFERENCE;
      return ChildRole.NONE;
    }
    public IReferenceName ImportedNamespace { get {
      return (IReferenceName) this.FindChildByRole(ChildRole.CSHARP_NAMESPACE_REFERENCE);
    } }
    public virtual IReferenceName SetImportedNamespace(IReferenceName param) {
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try {
        TreeElement anchor = null; TreeElement result = null;
        TreeElement child = GetNextFilteredChild(anchor);
        if (child == null) return (IReferenceName) (object) result;
        // Without a leading keyword (type 84) nothing is changed and null is returned.
        if (child.type == 84) anchor = child;
        else return (IReferenceName) (object) result;
        child = GetNextFilteredChild(anchor);
        if (child == null || child.type == 255) {
          child = GetNextFilteredChild(anchor);
          // With no child after the keyword, param is appended; an existing reference is replaced,
          // or deleted when param is null, in which case null is returned.
          if (child == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
          else if (child.type == 255) {
            if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
            else {
              anchor = GetNextFilteredChild(child);
              ModifyUtil.DeleteChild(child);
            }
          }
          else {
            result = (TreeElement) ModifyUtil.AddChildBefore(child, param);
            anchor = child;
          }
        }
        else if (child.type != 255) return null;
        return (IReferenceName) (object) result;
      } finally { cookie.Dispose(); }
    }
    
    public ITokenNode Semicolon { get {
      return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
    } }
    public ITokenNode UsingKeyword { get {
      return (ITokenNode) this.FindChildByRole((ChildRole) 35);
    } }
    public override string ToString() {
      return "IUsingNamespaceDirective";
    }
  }
}
