/*
 * Implements the syntax-tree node for a VB property declaration. It gives each child a numeric
 * role, exposes typed getters that look children up by role, and offers setters that put a child
 * into its slot. GetChildRole recognizes most children by element type alone. It resolves the
 * rest, chiefly the two attribute lists, by walking the children in declaration order: attribute
 * list, modifiers, Property keyword, name, parameters, As with return attributes and type,
 * implements clause, then line terminators, accessors and End Property. Each Set method repeats
 * that walk up to its own slot under a write-lock cookie, then replaces, deletes or inserts there.
 * The setters and getters therefore rely on that order matching GetChildRole.
 */
#pragma warning disable 1591

using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  /// <summary>
  /// A property declaration
  /// </summary>
  internal abstract class PropertyDeclarationStub : VBCachedDeclarationBase, IPropertyDeclarationNode, IPropertyDeclaration {
    public virtual IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor) {
      throw new System.NotImplementedException("AddAccessorDeclarationAfter");
    }

    public virtual IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor) {
      throw new System.NotImplementedException("AddAccessorDeclarationBefore");
    }

    public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationAfter");
    }

    public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationBefore");
    }

    public virtual void RemoveAccessorDeclaration(IAccessorDeclaration param) {
      throw new System.NotImplementedException("RemoveAccessorDeclaration");
    }

    public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveParameterDeclaration");
    }

    public virtual IAccessorDeclarationNode AddAccessorDeclarationsNodeAfter(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddAccessorDeclarationsNodeAfter");
    }

    public virtual IAccessorDeclarationNode AddAccessorDeclarationsNodeBefore(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddAccessorDeclarationsNodeBefore");
    }

    public virtual void RemoveAccessorDeclarationsNode(IAccessorDeclarationNode param) {
      throw new System.NotImplementedException("RemoveAccessorDeclarationsNode");
    }



    /// <summary>
    /// Role identifiers that GetChildRole returns and the getters pass to FindChildByRole or
    /// FindChildrenByRole; 0 means the child has no role here. VB_ATTRIBUTE_LIST and
    /// VB_RETURN_ATTRIBUTE_LIST share the ATTRIBUTE_LIST element type and differ only by position.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    public const short MODIFIERS_LIST = 102;
    public const short PROPERTY_KEYWORD = 103;
    public const short VB_NAME = 37;
    public const short VB_PARAMETERS_LIST = 33;
    public const short AS_KEYWORD = 106;
    public const short VB_RETURN_ATTRIBUTE_LIST = 32;
    public const short VB_TYPE_USAGE = 30;
    public const short IMPLEMENTS_CLUSE = 109;
    public const short LINE_TERMINATOR = 110;
    public const short ACCESSOR = 111;
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Holds both type-usage element types, predefined and user, and is filled by the static
    /// constructor. One indexer lookup then decides whether a child can be the property type.
    /// </summary>
    private static readonly JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet TYPE_USAGE_0;

    /// <summary>
    /// Tags the node with the PROPERTY_DECLARATION element type through the base constructor.
    /// </summary>
    public PropertyDeclarationStub()
      : base(ElementType.PROPERTY_DECLARATION) {
    }

    /// <summary>
    /// Double dispatch: the element visitor receives the declaration view, while the overload below
    /// hands the tree visitor the node view.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitPropertyDeclaration(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitPropertyDeclarationNode(this);
    }

    /// <summary>
    /// Finds a child's role in two stages. A direct type test covers every kind of child whose role
    /// does not depend on place. A positional walk over the filtered children covers the rest.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
      // These element types map to a role wherever they stand and whatever their parent.
      // ATTRIBUTE_LIST is left out because its role depends on whether it comes before the
      // modifiers or after As.
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == ElementType.IMPLEMENTS_CLAUSE) return IMPLEMENTS_CLUSE;
      if (child.type == ElementType.ACCESSOR_DECLARATION) return ACCESSOR;
      if (child.type == TokenType.END_PROPERTY) return VB_END_DECLARATION;
      if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
      if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;

      // Either kind of type usage, predefined or user, gets the VB_TYPE_USAGE role.
      if (TYPE_USAGE_0[child.type]) return VB_TYPE_USAGE;

      if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      if (child.type == TokenType.PROPERTY_KEYWORD) return PROPERTY_KEYWORD;
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;

      // Only attribute lists and unrecognized elements reach this walk. A null argument starts it
      // at the first child, and a node with no children yields 0.
      TreeElement firstChild = GetNextFilteredChild((TreeElement) null);
      if (firstChild == null) return 0;
      // The walk can only meet this node's own children, so an element with another parent gets 0
      // rather than a position.
      if (child.parent != this) return 0;
      // Example: with children Attributes, Property, Name, As, Attributes, Type, a query for the
      // second attribute list passes the first list here. It then steps over keyword, name and As,
      // and matches at the return-attribute step, giving VB_RETURN_ATTRIBUTE_LIST (32) instead of
      // 31.
      if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
        if (firstChild == child) return VB_ATTRIBUTE_LIST;
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) return 0;
      }
      if (firstChild.type == ElementType.MODIFIER_LIST) {
        if (firstChild == child) return MODIFIERS_LIST;
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) return 0;
      }
      // The Property keyword and the name are required by the walk. If either is missing or out of
      // place, no later child can be classified and 0 comes back.
      if (firstChild.type == TokenType.PROPERTY_KEYWORD) {
        if (firstChild == child) return PROPERTY_KEYWORD;
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) return 0;
      } else return 0;
      if (firstChild.type == ElementType.V_B_IDENTIFIER) {
        if (firstChild == child) return VB_NAME;
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) return 0;
      } else return 0;
      // The parameter list is optional; when absent, the walk moves on to As with the same child.
      if (firstChild.type == ElementType.PARAMETER_LIST) {
        if (firstChild.type == ElementType.PARAMETER_LIST) {
          if (firstChild == child) return VB_PARAMETERS_LIST;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        } else return 0;
      }
      // Once As is seen, an optional return attribute list may follow, but a type usage is
      // required. Any other element there ends the walk with 0.
      if (firstChild.type == TokenType.AS_KEYWORD) {
        if (firstChild.type == TokenType.AS_KEYWORD) {
          if (firstChild == child) return AS_KEYWORD;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        } else return 0;
        if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
            if (firstChild == child) return VB_RETURN_ATTRIBUTE_LIST;
            firstChild = GetNextFilteredChild(firstChild);
            if (firstChild == null) return 0;
          } else return 0;
        }
        if (TYPE_USAGE_0[firstChild.type]) {
          if (firstChild == child) return VB_TYPE_USAGE;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        } else return 0;
      }
      // The implements clause is optional and is matched at most once, just before the body.
      if (firstChild.type == ElementType.IMPLEMENTS_CLAUSE) {
        if (firstChild.type == ElementType.IMPLEMENTS_CLAUSE) {
          if (firstChild == child) return IMPLEMENTS_CLUSE;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        } else return 0;
      }
      // The body is walked only when a line terminator directly follows the header. Accessors then
      // repeat, each optionally followed by more terminators, and End Property closes the
      // sequence. Without that first terminator the whole body is skipped.
      if (firstChild.type == TokenType.LINE_TERMINATOR) {
        do {
          if (firstChild.type == TokenType.LINE_TERMINATOR) {
            if (firstChild == child) return LINE_TERMINATOR;
            firstChild = GetNextFilteredChild(firstChild);
            if (firstChild == null) return 0;
          } else return 0;
        } while (firstChild.type == TokenType.LINE_TERMINATOR);
        // Each accessor may be followed by terminators; the loop ends at the first element that is
        // neither an accessor nor a terminator, which must be End Property.
        while (firstChild.type == ElementType.ACCESSOR_DECLARATION) {
          if (firstChild == child) return ACCESSOR;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
          if (firstChild.type == TokenType.LINE_TERMINATOR) {
            do {
              if (firstChild.type == TokenType.LINE_TERMINATOR) {
                if (firstChild == child) return LINE_TERMINATOR;
                firstChild = GetNextFilteredChild(firstChild);
                if (firstChild == null) return 0;
              } else return 0;
            } while (firstChild.type == TokenType.LINE_TERMINATOR);
          }
        }
        if (firstChild.type == TokenType.END_PROPERTY) {
          if (firstChild == child) return VB_END_DECLARATION;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        } else return 0;
      }


      // Any child not matched along the walk, including an element after End Property, has no
      // role.
      return 0;
    }

    /// <summary>
    /// Collects every child whose role is ACCESSOR. Because accessor declarations are matched by
    /// type first, this covers every such child of this node, wherever it stands.
    /// </summary>
    public IAccessorDeclaration[] AccessorDeclarations {
      get {
        return (IAccessorDeclaration[]) (FindChildrenByRole(ACCESSOR, EmptyArrays.EMPTY_IAccessorDeclaration));
      }
    }
    /// <summary>
    /// Same lookup as AccessorDeclarations under the ACCESSOR role, typed as tree nodes instead of
    /// declarations.
    /// </summary>
    public IAccessorDeclarationNode[] AccessorDeclarationsNode {
      get {
        return (IAccessorDeclarationNode[]) (FindChildrenByRole(ACCESSOR, EmptyArrays.EMPTY_IAccessorDeclarationNode));
      }
    }
    public ITokenNode AsKeyword {
      get {
        return (ITokenNode) (FindChildByRole(AS_KEYWORD));
      }
    }
    /// <summary>
    /// GetChildRole gives VB_ATTRIBUTE_LIST only to an attribute list standing first among the
    /// children, so a return attribute list is never returned here.
    /// </summary>
    public IAttributeListNode AttributeList {
      get {
        return (IAttributeListNode) (FindChildByRole(VB_ATTRIBUTE_LIST));
      }
    }
    /// <summary>
    /// The END_PROPERTY token holds the VB_END_DECLARATION role by type alone.
    /// </summary>
    public ITokenNode EndProperty {
      get {
        return (ITokenNode) (FindChildByRole(VB_END_DECLARATION));
      }
    }
    public IImplementsClauseNode ImplementsClause {
      get {
        return (IImplementsClauseNode) (FindChildByRole(IMPLEMENTS_CLUSE));
      }
    }
    public IModifierListNode ModifierList {
      get {
        return (IModifierListNode) (FindChildByRole(MODIFIERS_LIST));
      }
    }
    /// <summary>
    /// Every V_B_IDENTIFIER child holds the VB_NAME role by type alone, wherever it stands.
    /// </summary>
    public IVBIdentifierNode Name {
      get {
        return (IVBIdentifierNode) (FindChildByRole(VB_NAME));
      }
    }
    public IParameterListNode ParameterList {
      get {
        return (IParameterListNode) (FindChildByRole(VB_PARAMETERS_LIST));
      }
    }
    public ITokenNode PropertyKeyword {
      get {
        return (ITokenNode) (FindChildByRole(PROPERTY_KEYWORD));
      }
    }
    /// <summary>
    /// Only an attribute list found between As and the type during the positional walk has this
    /// role.
    /// </summary>
    public IAttributeListNode ReturnAttributeList {
      get {
        return (IAttributeListNode) (FindChildByRole(VB_RETURN_ATTRIBUTE_LIST));
      }
    }
    /// <summary>
    /// Returns the child of either type-usage kind, since both map to VB_TYPE_USAGE.
    /// </summary>
    public ITypeUsageNode Type {
      get {
        return (ITypeUsageNode) (FindChildByRole(VB_TYPE_USAGE));
      }
    }
    /// <summary>
    /// Includes every line terminator child: those after the header and those between accessors.
    /// </summary>
    public ITokenNode[] lineTerminator {
      get {
        return (ITokenNode[]) (FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode));
      }
    }
    /// <summary>
    /// Result stays the empty array when no child holds the parameter-list role. Otherwise the list
    /// element is asked for its children under the role value passed in, and the result is cast to
    /// parameter declarations.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations {
      get {
        CompositeElement listElem = this;
        IParameterDeclaration[] result = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement param = (CompositeElement) (listElem.FindChildByRole(VB_PARAMETERS_LIST));
        if (param != null) {
          result = (IParameterDeclaration[]) (param.FindChildrenByRole(MODIFIERS_LIST, result));
        }
        return result;
      }
    }


    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.AttributeList">attribute list</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.AttributeList">attribute list</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.AttributeList">attribute list</see></c> role.</returns>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param) {
      // All setters run under a write-lock cookie created from this node's IsPhysical value and
      // released when the using block ends. lastChild is the anchor after which a missing slot is
      // appended; here the slot is the first child, so the anchor stays null.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        // Three cases follow, shared by every setter. If no child is left, param is appended after
        // the anchor. If a child of the slot's type is there, it is replaced by param, or deleted
        // when param is null. If any other child is there, param is inserted before it. A null
        // param with nothing to remove returns null and changes nothing.
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            // Deleting leaves newChild null, so clearing a slot returns null.
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          // Example: for children Property, Name with no attribute list, the first child is the
          // keyword. The new list is inserted before it and becomes the first child.
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (IAttributeListNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.ImplementsClause">implements clause</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.ImplementsClause">implements clause</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.ImplementsClause">implements clause</see></c> role.</returns>
    public virtual IImplementsClauseNode SetImplementsClause(IImplementsClauseNode param) {
      // Walks the same order as GetChildRole up to the implements slot, moving lastChild onto each
      // part present so it ends on the last child before that slot.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        // Attribute and modifier lists are optional: when the next child is of another type,
        // lastChild stays put and the walk continues.
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IImplementsClauseNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (IImplementsClauseNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.MODIFIER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IImplementsClauseNode) (newChild);
          if (firstChild.type == ElementType.MODIFIER_LIST) lastChild = firstChild;
          else return (IImplementsClauseNode) (newChild);
        }
        // The Property keyword and the name are required. If either is missing or out of place,
        // the method returns null without touching the tree.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IImplementsClauseNode) (newChild);
        if (firstChild.type == TokenType.PROPERTY_KEYWORD) lastChild = firstChild;
        else return (IImplementsClauseNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IImplementsClauseNode) (newChild);
        if (firstChild.type == ElementType.V_B_IDENTIFIER) lastChild = firstChild;
        else return (IImplementsClauseNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.PARAMETER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IImplementsClauseNode) (newChild);
          if (firstChild.type == ElementType.PARAMETER_LIST) lastChild = firstChild;
          else return (IImplementsClauseNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        // An As clause, when present, must end with a type usage of either kind. The return
        // attribute list between them is optional. A malformed clause returns null and changes
        // nothing.
        if (firstChild != null && firstChild.type == TokenType.AS_KEYWORD) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IImplementsClauseNode) (newChild);
          if (firstChild.type == TokenType.AS_KEYWORD) lastChild = firstChild;
          else return (IImplementsClauseNode) (newChild);
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
            firstChild = GetNextFilteredChild(lastChild);
            if (firstChild == null) return (IImplementsClauseNode) (newChild);
            if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
            else return (IImplementsClauseNode) (newChild);
          }
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IImplementsClauseNode) (newChild);
          if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE) lastChild = firstChild;
          else return (IImplementsClauseNode) (newChild);
        }
        // Example: for Property, Name, As, Type, LineTerminator, the walk stops with lastChild on
        // Type. The next child is a terminator, so a new clause is inserted before it.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.IMPLEMENTS_CLAUSE) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (IImplementsClauseNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.ModifierList">modifier list</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.ModifierList">modifier list</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.ModifierList">modifier list</see></c> role.</returns>
    public virtual IModifierListNode SetModifierList(IModifierListNode param) {
      // Only an optional leading attribute list precedes the modifier slot, so that is all this
      // setter walks past.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IModifierListNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (IModifierListNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        // With no child after the attribute list, the modifiers are appended after it, or become
        // the first child when there are no children at all.
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.MODIFIER_LIST) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (IModifierListNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.Name">property name</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.Name">property name</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.Name">property name</see></c> role.</returns>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      // Walks past the optional attribute and modifier lists and the required Property keyword to
      // reach the name slot.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IVBIdentifierNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (IVBIdentifierNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.MODIFIER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IVBIdentifierNode) (newChild);
          if (firstChild.type == ElementType.MODIFIER_LIST) lastChild = firstChild;
          else return (IVBIdentifierNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IVBIdentifierNode) (newChild);
        if (firstChild.type == TokenType.PROPERTY_KEYWORD) lastChild = firstChild;
        else return (IVBIdentifierNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        // Passing null deletes the current name. An identifier is recognized only directly after
        // the keyword, so any other element there has the new name inserted before it.
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.V_B_IDENTIFIER) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (IVBIdentifierNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.ParameterList">property parameters list</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.ParameterList">property parameters list</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.ParameterList">property parameters list</see></c> role.</returns>
    public virtual IParameterListNode SetParameterList(IParameterListNode param) {
      // Walks past the optional lists, the keyword and the name; a missing keyword or name returns
      // null unchanged.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IParameterListNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (IParameterListNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.MODIFIER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IParameterListNode) (newChild);
          if (firstChild.type == ElementType.MODIFIER_LIST) lastChild = firstChild;
          else return (IParameterListNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IParameterListNode) (newChild);
        if (firstChild.type == TokenType.PROPERTY_KEYWORD) lastChild = firstChild;
        else return (IParameterListNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IParameterListNode) (newChild);
        if (firstChild.type == ElementType.V_B_IDENTIFIER) lastChild = firstChild;
        else return (IParameterListNode) (newChild);
        // Example: for Property, Name, As, Type, the child after the name is As, so a new
        // parameter list is inserted before As. For a declaration ending at the name, it is
        // appended.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.PARAMETER_LIST) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (IParameterListNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.ReturnAttributeList">return attribute list</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.ReturnAttributeList">return attribute list</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.ReturnAttributeList">return attribute list</see></c> role.</returns>
    public virtual IAttributeListNode SetReturnAttributeList(IAttributeListNode param) {
      // Reaches the slot between As and the type by walking the header, then handles the As
      // keyword and the type around it.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IAttributeListNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (IAttributeListNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.MODIFIER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IAttributeListNode) (newChild);
          if (firstChild.type == ElementType.MODIFIER_LIST) lastChild = firstChild;
          else return (IAttributeListNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IAttributeListNode) (newChild);
        if (firstChild.type == TokenType.PROPERTY_KEYWORD) lastChild = firstChild;
        else return (IAttributeListNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (IAttributeListNode) (newChild);
        if (firstChild.type == ElementType.V_B_IDENTIFIER) lastChild = firstChild;
        else return (IAttributeListNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.PARAMETER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (IAttributeListNode) (newChild);
          if (firstChild.type == ElementType.PARAMETER_LIST) lastChild = firstChild;
          else return (IAttributeListNode) (newChild);
        }
        // When nothing follows the header, an error element is appended in place of the missing As
        // keyword and becomes the anchor. When some element other than As follows, the method
        // returns null and makes no change.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          newChild = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstChild.type == TokenType.AS_KEYWORD) {
          // With a non-null param, an existing As is only kept as the anchor. With a null param,
          // As is deleted, and the type step below deletes the type too, so clearing the return
          // attributes strips the whole As clause.
          if (param != null) {
            lastChild = firstChild;
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else return (IAttributeListNode) (newChild);
        // Standard replace, delete or insert step for the return attribute list, anchored after
        // As.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        // The type is never replaced here. It is kept when param is non-null and deleted when
        // param is null, and an error element is appended when the declaration ends before any
        // type.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          newChild = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE) {
          if (param != null) {
            lastChild = firstChild;
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else return (IAttributeListNode) (newChild);
        // newChild holds the attribute list inserted or replaced above, unless a placeholder error
        // element was appended after it.
        return (IAttributeListNode) (newChild);
      }
    }

    /// <summary>
    /// Replaces current child of <c><see cref=" IPropertyDeclarationNode.Type">property type</see></c> role by a new one.
    /// </summary>
    /// <param name="param">New child of <c><see cref=" IPropertyDeclarationNode.Type">property type</see></c> role. Could be <c>null</c>. </param>
    /// <returns>New child of <c><see cref=" IPropertyDeclarationNode.Type">property type</see></c> role.</returns>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param) {
      // Walks the header like the other setters, then steps through As and an optional return
      // attribute list before reaching the type slot.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement lastChild = null;
        TreeElement firstChild = GetNextFilteredChild(lastChild);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (ITypeUsageNode) (newChild);
          if (firstChild.type == ElementType.ATTRIBUTE_LIST) lastChild = firstChild;
          else return (ITypeUsageNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.MODIFIER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (ITypeUsageNode) (newChild);
          if (firstChild.type == ElementType.MODIFIER_LIST) lastChild = firstChild;
          else return (ITypeUsageNode) (newChild);
        }
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (ITypeUsageNode) (newChild);
        if (firstChild.type == TokenType.PROPERTY_KEYWORD) lastChild = firstChild;
        else return (ITypeUsageNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) return (ITypeUsageNode) (newChild);
        if (firstChild.type == ElementType.V_B_IDENTIFIER) lastChild = firstChild;
        else return (ITypeUsageNode) (newChild);
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.PARAMETER_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) return (ITypeUsageNode) (newChild);
          if (firstChild.type == ElementType.PARAMETER_LIST) lastChild = firstChild;
          else return (ITypeUsageNode) (newChild);
        }
        // As handling matches SetReturnAttributeList. A missing As at the end gets an error
        // element. An existing As is kept for a non-null param and deleted for a null one. Any
        // other element returns null unchanged.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          newChild = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstChild.type == TokenType.AS_KEYWORD) {
          if (param != null) {
            lastChild = firstChild;
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else return (ITypeUsageNode) (newChild);
        // A return attribute list between As and the type is stepped over when param is set and
        // deleted when it is null.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_LIST) {
          firstChild = GetNextFilteredChild(lastChild);
          if (firstChild == null) {
            newChild = lastChild = (TreeElement) ModificationUtil.AddChildAfter(this, lastChild, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(String.Empty));
          }
          else if (firstChild.type == ElementType.ATTRIBUTE_LIST) {
            if (param != null) {
              lastChild = firstChild;
            }
            else {
              lastChild = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          } else return (ITypeUsageNode) (newChild);
        }
        // Example: for Property, Name, As, Type, SetType(x) replaces the type usage. SetType(null)
        // deletes As and the type, leaving Property, Name.
        firstChild = GetNextFilteredChild(lastChild);
        if (firstChild == null) {
          if (param == null) return null;
          newChild = lastChild = (TreeElement) (ModificationUtil.AddChildAfter(this, lastChild, param));
        }
        else if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE) {
          if (param != null) {
            newChild = lastChild = (TreeElement) (ModificationUtil.ReplaceChild(firstChild, param));
          }
          else {
            lastChild = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else {
          if (param == null) return null;
          newChild = (TreeElement) (ModificationUtil.AddChildBefore(firstChild, param));
          lastChild = firstChild;
        }
        return (ITypeUsageNode) (newChild);
      }
    }

    /// <summary>
    /// Builds the type-usage set once, before any GetChildRole call can index it.
    /// </summary>
    static PropertyDeclarationStub() {
      TYPE_USAGE_0 = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);
    }

    /// <summary>
    /// Returns a fixed label rather than the declaration's source text.
    /// </summary>
    public override string ToString() { return "IPropertyDeclaration"; }
  }
#pragma warning restore 1591
}
