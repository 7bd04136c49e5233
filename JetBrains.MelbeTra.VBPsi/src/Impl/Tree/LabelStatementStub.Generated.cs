/*
 * Models a statement whose one meaningful child is a label declaration, reached through role 101.
 * The two getters read the same child and differ only in the interface they cast it to. The two
 * setters repeat one edit routine that adds, replaces or removes that child under a write lock.
 * The node accepts both element visitors and tree node visitors, each dispatched to its own visit
 * method.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.VB.Psi;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.VB;
  using JetBrains.MelbeTra.VB.Psi;
  #pragma warning disable 1591
  
  
  internal class LabelStatementStub : VBCompositeElement, ILabelStatementNode, ILabelStatement {
    
    public const short DECLARATION = 101;
    
    internal LabelStatementStub() : 
            base(ElementType.LABEL_STATEMENT) {
    }
    
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLabelStatement(this);
    }
    
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLabelStatementNode(this);
    }
    
    /// <summary>
    /// Any LABEL_DECLARATION child gets 101 whatever its position; every other child gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if ((child.type == ElementType.LABEL_DECLARATION)) {
        return 101;
      }
      return 0;
    }
    
    /// <summary>
    /// Declaration and DeclarationNode return the same child, cast to the element interface or to
    /// the node interface.
    /// </summary>
    public ILabelDeclaration Declaration {
      get {
        return ((ILabelDeclaration)(this.FindChildByRole(((short)(101)))));
      }
    }
    
    public ILabelDeclarationNode DeclarationNode {
      get {
        return ((ILabelDeclarationNode)(this.FindChildByRole(((short)(101)))));
      }
    }
    
    /// <summary>
    /// Looks only at the first filtered child. An empty node receives param as its child, and a
    /// label declaration in first place is replaced, or deleted when param is null. Any other first
    /// child gets param inserted before it. Returns the node now in the tree, or null after a
    /// deletion or for a null argument.
    /// </summary>
    public virtual ILabelDeclaration SetDeclaration(ILabelDeclaration param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchor);
        if ((firstChild == null)) {
          if ((param == null)) {
            return null;
          }
          else {
            // The element-interface argument is cast to ITreeNode for the tree edit; this cast
            // fails at run time for an object that does not also implement ITreeNode.
            result = anchor = ((TreeElement)(ModificationUtil.AddChildAfter(this, anchor, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
          }
        }
        else {
          if ((firstChild.type == ElementType.LABEL_DECLARATION)) {
            if ((param != null)) {
              result = anchor = ((TreeElement)(ModificationUtil.ReplaceChild(firstChild, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
            }
            else {
              anchor = this.GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            // A first child of some other kind is left alone by a null argument; no label
            // declaration further along is searched for or removed.
            if ((param == null)) {
              return null;
            }
            else {
              result = ((TreeElement)(ModificationUtil.AddChildBefore(firstChild, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
              anchor = firstChild;
            }
          }
        }
        return ((ILabelDeclaration)(result));
      }
    }
    
    /// <summary>
    /// Same steps as SetDeclaration, but it takes and returns the node interface, so no cast to
    /// ITreeNode is needed before editing.
    /// </summary>
    public virtual ILabelDeclarationNode SetDeclarationNode(ILabelDeclarationNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchor);
        if ((firstChild == null)) {
          if ((param == null)) {
            return null;
          }
          else {
            result = anchor = ((TreeElement)(ModificationUtil.AddChildAfter(this, anchor, param)));
          }
        }
        else {
          if ((firstChild.type == ElementType.LABEL_DECLARATION)) {
            if ((param != null)) {
              result = anchor = ((TreeElement)(ModificationUtil.ReplaceChild(firstChild, param)));
            }
            else {
              anchor = this.GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            if ((param == null)) {
              return null;
            }
            else {
              result = ((TreeElement)(ModificationUtil.AddChildBefore(firstChild, param)));
              anchor = firstChild;
            }
          }
        }
        return ((ILabelDeclarationNode)(result));
      }
    }
    
    public override string ToString() {
      return "ILabelStatement";
    }
  }
}
#pragma warning restore 1591
