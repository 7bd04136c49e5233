/*
 * Represents an accessor declaration as a tree node. It gives each child a role by the child's
 * token or node type: attributes, name, body block or semicolon. The getters return the first
 * child in a role. The two setters walk the filtered children in the order attributes, name, then
 * body or semicolon to find where to replace, insert or delete, holding a write lock cookie for
 * the edit. The return type comes from an enclosing property declaration, so it exists only when
 * the accessor sits in that property's accessor list.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
internal abstract class AccessorDeclarationStub : DeclaredElementDeclarationBase, IAccessorDeclarationNode {
  #region Roles
	/// <summary>
	/// Re-exports the ChildRole values this node uses, so callers can name them through this class.
	/// </summary>
	public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
	public const ChildRole IDENTIFIER = ChildRole.IDENTIFIER;
	public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
	public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
  #endregion

	public AccessorDeclarationStub() : base(NodeType.ACCESSOR_DECLARATION) {}
	
	/// <summary>
	/// Double dispatch: the visitor's accessor-specific method is called with this node.
	/// </summary>
	public override void Accept(ElementVisitor visitor) {
		visitor.VisitAccessorDeclaration((IAccessorDeclaration) this);
	}
	public override void Accept(TreeNodeVisitor visitor) {
		visitor.VisitAccessorDeclarationNode(this);
	}
	
  /// <summary>
  /// Roles follow the child's type, not its position, so every identifier child gets IDENTIFIER and
  /// role lookups return the first such child; any other type, such as a skipped token, gets NONE.
  /// </summary>
  public override ChildRole GetChildRole(TreeElement child) {
    switch(child.type) {
      case CSharpTokenType.IDENTIFIER: {
        return ChildRole.IDENTIFIER;
      }
      case NodeType.ATTRIBUTE_SECTION_LIST: {
        return ChildRole.CSHARP_ATTRIBUTES;
      }
      case CSharpTokenType.SEMICOLON: {
        return ChildRole.CSHARP_SEMICOLON;
      }
      case NodeType.BLOCK: {
        return ChildRole.CSHARP_BLOCK;
      }
      default: {
        return ChildRole.NONE;
      }
    }
  }

	/// <summary>
	/// Each getter scans the unfiltered children through FindChildByRole and yields null when no
	/// child has the role.
	/// </summary>
	public IIdentifierNode AccessorName {
		get { return (IIdentifierNode) FindChildByRole(ChildRole.IDENTIFIER); }
	}

	public IAttributeSectionListNode AttributesInternal {
		get { return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES); }
	}

	public IBlock Body {
		get { return (IBlock) FindChildByRole(ChildRole.CSHARP_BLOCK); }
	}

	public ITokenNode Semicolon {
		get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON); }
	}

  public virtual IIdentifierNode SetAccessorName(IIdentifierNode param) {
    using(WriteLockCookie.Create(IsPhysical())) {
      TreeElement anchor = null, oldElement, result = null;
    
      oldElement = GetNextFilteredChild(anchor);
      // With anchor still null the same first child is read again; it becomes the anchor only if
      // it is the attribute list, so the name goes after the attributes.
      if (oldElement != null && oldElement.type == NodeType.ATTRIBUTE_SECTION_LIST) {
        oldElement = GetNextFilteredChild(anchor);
        if (oldElement == null) return (IIdentifierNode) result;
        if (oldElement.type == NodeType.ATTRIBUTE_SECTION_LIST) anchor = oldElement;
        else return (IIdentifierNode) result;
      }

      oldElement = GetNextFilteredChild(anchor);
      // Nothing follows the anchor, so the name is added after it, or at the start when there are
      // no attributes.
      if (oldElement == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
      else if (oldElement.type == CSharpTokenType.IDENTIFIER) {
        // An existing name is replaced, or deleted when param is null; after a delete result stays
        // null, so null is returned.
        if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldElement, param);
        else {
          anchor = GetNextFilteredChild(oldElement);
          ModifyUtil.DeleteChild(oldElement);
        }
      }
      else {
        // Another node sits where the name belongs, e.g. a body block with no name before it, so
        // the name is inserted before that node.
        result = (TreeElement) ModifyUtil.AddChildBefore(oldElement, param);
        anchor = oldElement;
      }
      return (IIdentifierNode) result;
    }
  }

  /// <summary>
  /// The accessor must already have a name after its optional attributes; otherwise null is
  /// returned and the tree is left unchanged.
  /// </summary>
  public virtual IBlock SetBody(IBlock param) {
    using(WriteLockCookie.Create(IsPhysical())) {
      TreeElement anchor = null, oldElement, result = null;

      oldElement = GetNextFilteredChild(anchor);
      if (oldElement != null && oldElement.type == NodeType.ATTRIBUTE_SECTION_LIST) {
        oldElement = GetNextFilteredChild(anchor);
        if (oldElement == null) return (IBlock) result;
        if (oldElement.type == NodeType.ATTRIBUTE_SECTION_LIST) anchor = oldElement;
        else return (IBlock) result;
      }

      oldElement = GetNextFilteredChild(anchor);
      if (oldElement == null) return (IBlock) result;
      if (oldElement.type == CSharpTokenType.IDENTIFIER) anchor = oldElement;
      else return (IBlock) result;

      oldElement = GetNextFilteredChild(anchor);
      // The slot after the name holds either a semicolon or a body block; the branch below is
      // chosen by which one is found.
      if (oldElement.type == CSharpTokenType.SEMICOLON || oldElement.type == NodeType.BLOCK) {
        oldElement = GetNextFilteredChild(anchor);
        if (oldElement.type == NodeType.BLOCK) {
          oldElement = GetNextFilteredChild(anchor);
          if (oldElement == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
          else if (oldElement.type == NodeType.BLOCK) {
            if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldElement, param);
            else {
              anchor = GetNextFilteredChild(oldElement);
              ModifyUtil.DeleteChild(oldElement);
            }
          }
          else {
            result = (TreeElement) ModifyUtil.AddChildBefore(oldElement, param);
            anchor = oldElement;
          }
        }
        else if (oldElement.type == CSharpTokenType.SEMICOLON) {
          oldElement = GetNextFilteredChild(anchor);
          if (oldElement == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
          else if (oldElement.type == CSharpTokenType.SEMICOLON) {
            if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldElement, param);
            else {
              anchor = GetNextFilteredChild(oldElement);
              ModifyUtil.DeleteChild(oldElement);
            }
          }
          else {
            result = (TreeElement) ModifyUtil.AddChildBefore(oldElement, param);
            anchor = oldElement;
          }
        }
        else {
          oldElement = GetNextFilteredChild(anchor);
          if (oldElement == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
          else if (oldElement.type == NodeType.BLOCK) {
            if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldElement, param);
            else {
              anchor = GetNextFilteredChild(oldElement);
              ModifyUtil.DeleteChild(oldElement);
            }
          }
          else {
            result = (TreeElement) ModifyUtil.AddChildBefore(oldElement, param);
            anchor = oldElement;
          }
        }
      }
      else if (oldElement.type != 162) {
        return null;
      }
      // Holds the inserted or replacing node, or null after a delete.
      return (IBlock) result;
    }
  }

  public override string ToString() {
    return "IAccessorDeclaration";
  }

  #region Declared element implementation
	public ITypeUsageNode ReturnTypeUsage {
		// The type belongs to the enclosing property. It is returned only when the parent is a
		// property declaration and this node fills that property's accessor-declarations role;
		// otherwise the result is null.
		get {
      CompositeElement containingElement = this;
      if (containingElement.parent is PropertyDeclarationStub) {
        ChildRole role = containingElement.parent.GetChildRole(containingElement);
        if (role != ChildRole.ACCESSOR_DECLARATIONS) return null;
        containingElement = containingElement.parent;
      }
      else return null;

      ITypeUsageNode returnType = null;
			TreeElement returnTypeElement = containingElement.FindChildByRole(ChildRole.CSHARP_TYPE);
			if (returnTypeElement != null)
        returnType = (ITypeUsageNode) returnTypeElement;
			return returnType;
		}
	}
  #endregion  
}

}
