/*
 * Models a plain VB variable declarator: an identifier, optionally followed by an array modifiers
 * list as in a(10). Role-based getters read the two slots, and setters edit them in that order
 * under a write lock. Unlike the Using declaration, roles come from node type alone, so an
 * identifier or modifiers list reports its role wherever it sits.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal abstract class VariableDeclarationStub : VBCachedDeclarationBase, IVariableDeclarationNode, IVariableDeclaration {
    /// <summary>
    /// Role numbers match those GetChildRole returns. VB_NAME has the same value 37 as in the Using
    /// declaration.
    /// </summary>
    public const short VB_NAME = 37;
    public const short VB_ARRAY_MODIFIERS_LIST = 36;

    public VariableDeclarationStub() : base(ElementType.VARIABLE_DECLARATION) {
    }

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitVariableDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitVariableDeclarationNode(this);
    }

    /// <summary>
    /// Roles depend only on node type; a child of any other type gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.V_B_IDENTIFIER) return 37;
      if (child.type == ElementType.ARRAY_MODIFIERS_LIST) return 36;
      return 0;
    }

    public IArrayModifiersListNode ArrayModifiersList {
      get { return (IArrayModifiersListNode) FindChildByRole(36); }
    }

    public IVBIdentifierNode Name {
      get { return (IVBIdentifierNode) FindChildByRole(37); }
    }

    /// <summary>
    /// Needs an identifier as the first child, otherwise returns null unchanged. After it, the list
    /// is appended if nothing follows, replaced or deleted if present, or inserted before any other
    /// following child. Deleting returns null.
    /// </summary>
    public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) return (IArrayModifiersListNode) findResult;
        if (current.type == ElementType.V_B_IDENTIFIER) anchor = current;
        else return (IArrayModifiersListNode) findResult;
        current = GetNextFilteredChild(anchor);
        if (current == null) {
          if (param == null) return null;
          findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (current.type == ElementType.ARRAY_MODIFIERS_LIST) {
          if (param != null) {
            findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
          }
          else {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else {
          if (param == null) return null;
          findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
          anchor = current;
        }
        return (IArrayModifiersListNode) findResult;
      }
    }

    /// <summary>
    /// Follows the same identifier-first rule as the Using declaration's SetName: the identifier is
    /// appended, replaced, deleted, or placed before a different first child.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) {
          if (param == null) return null;
          findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (current.type == ElementType.V_B_IDENTIFIER) {
          if (param != null) {
            findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
          }
          else {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else {
          if (param == null) return null;
          findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
          anchor = current;
        }
        return (IVBIdentifierNode) findResult;
      }
    }

    /// <summary>
    /// Fixed label naming the interface.
    /// </summary>
    public override string ToString() {
      return "IVariableDeclaration";
    }
  }
}
