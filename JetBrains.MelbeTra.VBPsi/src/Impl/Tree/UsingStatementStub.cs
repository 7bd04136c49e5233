/*
 * Implements the Visual Basic Using statement node, whose setters expect the USING keyword first,
 * then a using variable declaration, optional line terminators and a block. GetChildRole maps
 * these child types and END_USING to role codes, and the read-only properties fetch children
 * through FindChildByRole. Each setter locates the expected prefix of children from the first one
 * forward. It then adds, replaces or deletes its target child just after that prefix, inside a
 * write-lock cookie scope. Accept dispatches to both the element visitor and the tree-node
 * visitor.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal class UsingStatementStub : VBCompositeElement, IUsingStatementNode, IUsingStatement {
    /// <summary>
    /// Role codes returned by GetChildRole, which the property getters use to search the children.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short VAR_DECL = 102;
    public const short LINE_TERMINATOR = 103;
    public const short VB_BLOCK = 39;
    public const short VB_END_DECLARATION = 40;
    #region Constructors
    internal UsingStatementStub() : base(ElementType.USING_STATEMENT) {
    }
    #endregion
    #region Visitors

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitUsingStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitUsingStatementNode(this);
    }

    #endregion

    #region IUsingStatement members

    /// <summary>
    /// Exact type matches only; a child of any other type gets UNKNOWN_ROLE and is never found by
    /// role.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.END_USING) return VB_END_DECLARATION;
      if (child.type == TokenType.USING_KEYWORD) return VB_KEYWORD;
      if (child.type == ElementType.USING_VARIABLE_DECLARATION) return VAR_DECL;
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      if (child.type == ElementType.BLOCK) return VB_BLOCK;

      return UNKNOWN_ROLE;
    }

    public IBlockNode Block {
     
      get { return (IBlockNode) FindChildByRole(VB_BLOCK); }
    }

    public ITokenNode EndUsing {
      get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); }
    
    }

    /// <summary>
    /// VariableDeclaration and VariableDeclarationNode look up the same VAR_DECL child and differ
    /// only in the interface they cast it to.
    /// </summary>
    public IUsingVariableDeclaration VariableDeclaration {
      get { return (IUsingVariableDeclaration) FindChildByRole(VAR_DECL); }
    }

    public IUsingVariableDeclarationNode VariableDeclarationNode {
      get { return (IUsingVariableDeclarationNode) FindChildByRole(VAR_DECL); }
    }

    /// <summary>
    /// Returns the USING keyword token, the child whose role is VB_KEYWORD.
    /// </summary>
    public ITokenNode WithKeyword {
      get { return (ITokenNode) FindChildByRole(VB_KEYWORD); }
    }

    /// <summary>
    /// Returns every LINE_TERMINATOR child, passing the shared empty token array to
    /// FindChildrenByRole as its fallback.
    /// </summary>
    public ITokenNode[] lineTerminator {
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }

    /// <summary>
    /// Sets, replaces or removes the block. It requires USING and then the variable declaration as
    /// the first children, returning null with no change otherwise. It then skips any run of line
    /// terminators and handles the next child. Example: with children USING, decl, LT, END_USING
    /// and a non-null param, the block is inserted before END_USING; an existing BLOCK there is
    /// replaced, or deleted when param is null.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement current;

        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        // USING
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == TokenType.USING_KEYWORD) {
          anchor = current;
        }
        else return null;

        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == ElementType.USING_VARIABLE_DECLARATION) {
          anchor = current;
        }
        else return null;

        // Moves anchor past each consecutive LINE_TERMINATOR so the block lands after the last
        // one.
        current = GetNextFilteredChild(anchor);
        if (current != null && current.type == TokenType.LINE_TERMINATOR && current.type == TokenType.LINE_TERMINATOR) {
          while (current != null && current.type == TokenType.LINE_TERMINATOR) {
            anchor = current;
            current = GetNextFilteredChild(anchor);
          }
        }

        // Fetches the child after the final anchor, which is the declaration itself when no
        // terminator was present.
        current = GetNextFilteredChild(anchor);
        if (current == null) {
          if (param == null) return null;
          last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else {
          if (current.type == ElementType.BLOCK) {
            if (param != null) {
              last = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              // anchor is read before DeleteChild, while current is still attached.
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild((ITreeNode) current);
            }
          }
          else {
            if (param == null) return null;
            last = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }

        // Null after a deletion, since last is set only by an add or a replace.
        return (IBlockNode) last;
      }
    }

    /// <summary>
    /// Performs the same kind of edit as SetBlock on the child right after USING, adding, replacing
    /// or deleting the variable declaration. If USING isn't the first child, returns null without
    /// changes.
    /// </summary>
    public virtual IUsingVariableDeclaration SetVariableDeclaration(IUsingVariableDeclaration param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement current;

        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        // USING
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == TokenType.USING_KEYWORD) {
          anchor = current;
        }
        else return null;

        current = GetNextFilteredChild(anchor);
        if (current == null) {
          if (param == null) return null;
          last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else {
          if (current.type == ElementType.USING_VARIABLE_DECLARATION) {
            if (param != null) {
              last = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild((ITreeNode) current);
            }
          }
          else {
            if (param == null) return null;
            last = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }

        return (IUsingVariableDeclaration) last;
      }
    }

    /// <summary>
    /// Same steps as SetVariableDeclaration, typed for the node interface; both work on the single
    /// USING_VARIABLE_DECLARATION child.
    /// </summary>
    public virtual IUsingVariableDeclarationNode SetVariableDeclarationNode(IUsingVariableDeclarationNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement current;

        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        // USING
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == TokenType.USING_KEYWORD) {
          anchor = current;
        }
        else return null;

        current = GetNextFilteredChild(anchor);
        if (current == null) {
          if (param == null) return null;
          last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else {
          if (current.type == ElementType.USING_VARIABLE_DECLARATION) {
            if (param != null) {
              last = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild((ITreeNode) current);
            }
          }
          else {
            if (param == null) return null;
            last = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }

        return (IUsingVariableDeclarationNode) last;
      }
    }

    /// <summary>
    /// Fixed interface name, not the node's source text.
    /// </summary>
    public override string ToString() {
      return "IUsingStatement";
    }
    #endregion
  }
}
