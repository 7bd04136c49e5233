/*
 * Defines the abstract tree node for a C# destructor declaration, whose children come in the order
 * attribute sections, modifiers, tilde, name, left parenthesis, parameter list, right parenthesis,
 * then a block or semicolon. GetChildRole tags each child by its type code, and the read
 * properties look children up by those roles. The Set methods instead walk the children in that
 * fixed order with GetNextFilteredChild while holding a write lock cookie, then replace, delete or
 * insert a single slot. SetBody, SetName and SetParams return null without editing when a required
 * child ahead of their slot is missing or out of order.
 */
using System.Collections;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Lexing;
using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  /// <summary>
  /// Represents the destructor declaration node
  /// </summary>
  internal abstract class DestructorDeclarationStub : TypeMemberDeclarationBase, IDestructorDeclarationNode {
    /// <summary>
    /// Passes the destructor declaration type code to the base, so every instance of any subclass
    /// carries that node type.
    /// </summary>
    public DestructorDeclarationStub() : base(NodeType.DESTRUCTOR_DECLARATION) {
    }

    /// <summary>
    /// Casts itself to IDestructorDeclaration for the element visitor, so a concrete subclass must
    /// implement that interface or the call throws InvalidCastException.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitDestructorDeclaration((IDestructorDeclaration) this);
    }

    /// <summary>
    /// Tree visitors get the node view directly, with no cast, since the class implements
    /// IDestructorDeclarationNode.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitDestructorDeclarationNode(this);
    }

    /// <summary>
    /// Aliases of the shared ChildRole values, one per child slot of a destructor; GetChildRole
    /// returns these same values.
    /// </summary>
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    public const ChildRole MODIFIERS = ChildRole.MODIFIERS;
    public const ChildRole CSHARP_TILDE = ChildRole.CSHARP_TILDE;
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole PARAMS = ChildRole.PARAMS;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    /// <summary>
    /// Maps a child to its slot by its type code alone: the five token kinds and the four composite
    /// node types each get one role, and any other child type gets ChildRole.NONE. Because position
    /// is ignored, two children of the same type would share a role.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case (short) CSharpTokenType.RPARENTH: 
          return ChildRole.CSHARP_RPAR;
        case (short) CSharpTokenType.LPARENTH: 
          return ChildRole.CSHARP_LPAR;
        case (short) CSharpTokenType.SEMICOLON: 
          return ChildRole.CSHARP_SEMICOLON;
        case (short) CSharpTokenType.IDENTIFIER: 
          return ChildRole.CSHARP_NAME;
        case (short) CSharpTokenType.TILDE: 
          return ChildRole.CSHARP_TILDE;
        case (short) NodeType.ATTRIBUTE_SECTION_LIST: 
          return ChildRole.CSHARP_ATTRIBUTES;
        case (short) NodeType.MODIFIERS_LIST: 
          return ChildRole.MODIFIERS;
        case (short) NodeType.FORMAL_PARAMETER_LIST:
          return ChildRole.PARAMS;
        case (short) NodeType.BLOCK: 
          return ChildRole.CSHARP_BLOCK;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Returns the raw attribute section list node; Attributes below flattens it into individual
    /// attributes.
    /// </summary>
    public IAttributeSectionListNode AttributesInternal {
      get {
        return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
      }
    }

    /// <summary>
    /// Like the other single-child getters, this casts whatever FindChildByRole finds for the role;
    /// a semicolon in the body slot is reported by Semicolon instead, since it gets its own role.
    /// </summary>
    public IBlock Body {
      get {
        return (IBlock) FindChildByRole(ChildRole.CSHARP_BLOCK);
      }
    }

    public ITokenNode LPar {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public IIdentifierNode Name {
      get {
        return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }

    /// <summary>
    /// The parameter list node that SetParams places between the parentheses.
    /// </summary>
    public IFormalParameterListNode Params {
      get {
        return (IFormalParameterListNode) FindChildByRole(ChildRole.PARAMS);
      }
    }

    public ITokenNode RPar {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    public ITokenNode Semicolon {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    /// <summary>
    /// The tilde token that SetBody, SetName and SetParams require before the name; they return
    /// null if it isn't there.
    /// </summary>
    public ITokenNode Tilde {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_TILDE);
      }
    }
    /// <summary>
    /// Flattens attributes over two levels: each list element of the attribute section list is a
    /// section, whose CSHARP_ATTRIBUTES child in turn holds attributes as list elements. For
    /// example, sections [A, B] and [C] yield the three entries A, B, C in tree order.
    /// </summary>
    public IAttribute[] Attributes {
      get {
        CompositeElement compositeElement = (CompositeElement) this.FindChildByRole((ChildRole)DestructorDeclarationStub.CSHARP_ATTRIBUTES);
        ArrayList list = new ArrayList();
        // Without an attribute section list the loop is skipped and an empty array is returned
        // rather than null.
        if (compositeElement != null)
          foreach (CompositeElement attributeSectionElement in compositeElement.FindChildrenByRole(ChildRole.LIST_ELEMENT)) {
            CompositeElement attributeList = (CompositeElement) attributeSectionElement.FindChildByRole((ChildRole)ChildRole.CSHARP_ATTRIBUTES);
            // A section with no inner attribute list adds nothing.
            if (attributeList != null)
              foreach(TreeElement attributeElement in attributeList.FindChildrenByRole(ChildRole.LIST_ELEMENT))
                list.Add(attributeElement);
          }
        // ArrayList.ToArray with a type argument builds a typed IAttribute array from the
        // collected elements.
        return (IAttribute[]) list.ToArray(typeof(IAttribute));
      }
    }

    public ITokenNode[] ModifiersInternal {
      get {
        CompositeElement compositeElement = (CompositeElement) this.FindChildByRole((ChildRole)DestructorDeclarationStub.MODIFIERS);
        // The shared empty array is the answer when no modifiers list exists, and is also handed
        // to FindChildrenByRole when one does.
        ITokenNode[] result = EmptyArrays.EMPTY_ITokenNode;
        if (compositeElement != null)
          result = (ITokenNode[]) compositeElement.FindChildrenByRole(ChildRole.LIST_ELEMENT, result);
        return result;
      }
    }

    /// <summary>
    /// Returns null when there's no modifiers child, else that child cast to IModifiersListNode.
    /// </summary>
    public IModifiersListNode ModifiersList {
      get {
        TreeElement compositeElement = this.FindChildByRole((ChildRole)DestructorDeclarationStub.MODIFIERS);
        IModifiersListNode result = null;
        if (compositeElement != null)
          result = (IModifiersListNode) compositeElement;
        return result;
      }
    }

    /// <summary>
    /// Replaces, removes or inserts the body slot after the fixed destructor header and returns the
    /// node ModifyUtil gave back, or null when nothing was inserted. For example, on children ~ Foo
    /// ( params ) ; a new block replaces the semicolon, while passing null on ~ Foo ( params ) { }
    /// deletes the block and returns null.
    /// </summary>
    public virtual IBlock SetBody(IBlock param) {
      TreeElement anchorBefore;
      TreeElement firstChild;

      // The write lock cookie spans the whole walk and edit and is disposed on every return,
      // including the early null returns.
      using (WriteLockCookie.Create(IsPhysical())) {
        anchorBefore = null;
        TreeElement result = null;
        // Starting from the null anchor, the walk checks each expected child in declaration order;
        // attribute sections are optional, so the anchor moves past them only when they're
        // present.
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IBlock) result;
          if (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)
            anchorBefore = firstChild;
          else return (IBlock) result;
        }
        firstChild = this.GetNextFilteredChild(anchorBefore);
        // Modifiers are optional too: a non-matching child leaves the anchor where it is, so the
        // next check sees that same child.
        if (firstChild != null && (firstChild.type == (short) NodeType.MODIFIERS_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IBlock) result;
          if (firstChild.type == (short) NodeType.MODIFIERS_LIST)
            anchorBefore = firstChild;
          else return (IBlock) result;
        }
        // From here the tilde, name, parentheses and parameter list are required; a missing or
        // differently typed child ends the method with null and the tree untouched.
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IBlock) result;
        if (firstChild.type == (short) CSharpTokenType.TILDE)
          anchorBefore = firstChild;
        else return (IBlock) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IBlock) result;
        if (firstChild.type == (short) CSharpTokenType.IDENTIFIER)
          anchorBefore = firstChild;
        else return (IBlock) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IBlock) result;
        if (firstChild.type == (short) CSharpTokenType.LPARENTH)
          anchorBefore = firstChild;
        else return (IBlock) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IBlock) result;
        if (firstChild.type == (short) NodeType.FORMAL_PARAMETER_LIST)
          anchorBefore = firstChild;
        else return (IBlock) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IBlock) result;
        if (firstChild.type == (short) CSharpTokenType.RPARENTH)
          anchorBefore = firstChild;
        else return (IBlock) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        // The body slot may hold a block or a semicolon; each branch replaces a matching child,
        // deletes it when param is null, appends param after the right parenthesis when nothing
        // follows, or inserts param before whatever other child follows.
        if (firstChild != null && (firstChild.type == (short) NodeType.BLOCK)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null)
            anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
          else if (firstChild.type == (short) NodeType.BLOCK) {
            if (param != null)
              anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
            else {
              anchorBefore = this.GetNextFilteredChild(firstChild);
              ModifyUtil.DeleteChild(firstChild);
            }
          } else {
            result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
            anchorBefore = firstChild;
          }
        } else if (firstChild != null && firstChild.type == (short) CSharpTokenType.SEMICOLON) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null)
            anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
          else if (firstChild.type == (short) CSharpTokenType.SEMICOLON) {
            if (param != null)
              anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
            else {
              anchorBefore = this.GetNextFilteredChild(firstChild);
              ModifyUtil.DeleteChild(firstChild);
            }
          } else {
            result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
            anchorBefore = firstChild;
          }
        } else {
          // Here the slot is empty or holds some other child, so param is appended after the right
          // parenthesis or inserted before that child.
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null)
            anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
          else if (firstChild.type == (short) NodeType.BLOCK) {
            if (param != null)
              anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
            else {
              anchorBefore = this.GetNextFilteredChild(firstChild);
              ModifyUtil.DeleteChild(firstChild);
            }
          } else {
            result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
            anchorBefore = firstChild;
          }
        }
        // After a deletion result is still null, so callers get null both for a removal and for a
        // failed header match.
        return (IBlock) result;
      }
    }

    /// <summary>
    /// Walks past optional attribute sections only, then fills the modifiers slot: it replaces an
    /// existing modifiers list, deletes it when param is null, or inserts param before the next
    /// child, such as the tilde. Unlike the other setters it has no required child ahead of its
    /// slot, so it never returns early.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param) {
      TreeElement anchorBefore;
      TreeElement firstChild;

      using (WriteLockCookie.Create(IsPhysical())) {
        anchorBefore = null;
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IModifiersListNode) result;
          if (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)
            anchorBefore = firstChild;
          else return (IModifiersListNode) result;
        }
        // If no child follows the attribute sections, param is appended after the current anchor.
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null)
          anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
        else if (firstChild.type == (short) NodeType.MODIFIERS_LIST) {
          if (param != null)
            anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else {
            anchorBefore = this.GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        } else {
          result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchorBefore = firstChild;
        }
        return (IModifiersListNode) result;
      }
    }

    /// <summary>
    /// Requires the optional attributes and modifiers followed by the tilde, then fills the
    /// identifier slot. For example, on children ~ ( params ) with no name, the next child is the
    /// left parenthesis, so param is inserted before it and returned.
    /// </summary>
    public virtual IIdentifierNode SetName(IIdentifierNode param) {
      TreeElement anchorBefore;
      TreeElement firstChild;

      using (WriteLockCookie.Create(IsPhysical())) {
        anchorBefore = null;
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IIdentifierNode) result;
          if (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)
            anchorBefore = firstChild;
          else return (IIdentifierNode) result;
        }
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.MODIFIERS_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IIdentifierNode) result;
          if (firstChild.type == (short) NodeType.MODIFIERS_LIST)
            anchorBefore = firstChild;
          else return (IIdentifierNode) result;
        }
        // The tilde is mandatory; without it the name slot can't be located and null is returned.
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IIdentifierNode) result;
        if (firstChild.type == (short) CSharpTokenType.TILDE)
          anchorBefore = firstChild;
        else return (IIdentifierNode) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null)
          anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
        else if (firstChild.type == (short) CSharpTokenType.IDENTIFIER) {
          // A null param removes the existing name, and the method returns null.
          if (param != null)
            anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else {
            anchorBefore = this.GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        } else {
          result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchorBefore = firstChild;
        }
        return (IIdentifierNode) result;
      }
    }

    /// <summary>
    /// Requires the header up to the left parenthesis, then fills the parameter list slot. For
    /// ~Foo() with no parameter list node, the next child is the right parenthesis, so param is
    /// inserted before it.
    /// </summary>
    public virtual IFormalParameterListNode SetParams(IFormalParameterListNode param) {
      TreeElement anchorBefore;
      TreeElement firstChild;

      using (WriteLockCookie.Create(IsPhysical())) {
        anchorBefore = null;
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IFormalParameterListNode) result;
          if (firstChild.type == (short) NodeType.ATTRIBUTE_SECTION_LIST)
            anchorBefore = firstChild;
          else return (IFormalParameterListNode) result;
        }
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild != null && (firstChild.type == (short) NodeType.MODIFIERS_LIST)) {
          firstChild = this.GetNextFilteredChild(anchorBefore);
          if (firstChild == null) return (IFormalParameterListNode) result;
          if (firstChild.type == (short) NodeType.MODIFIERS_LIST)
            anchorBefore = firstChild;
          else return (IFormalParameterListNode) result;
        }
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IFormalParameterListNode) result;
        if (firstChild.type == (short) CSharpTokenType.TILDE)
          anchorBefore = firstChild;
        else return (IFormalParameterListNode) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IFormalParameterListNode) result;
        if (firstChild.type == (short) CSharpTokenType.IDENTIFIER)
          anchorBefore = firstChild;
        else return (IFormalParameterListNode) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        if (firstChild == null) return (IFormalParameterListNode) result;
        if (firstChild.type == (short) CSharpTokenType.LPARENTH)
          anchorBefore = firstChild;
        else return (IFormalParameterListNode) result;
        firstChild = this.GetNextFilteredChild(anchorBefore);
        // When nothing follows the left parenthesis, param is appended right after it.
        if (firstChild == null)
          anchorBefore = result = (TreeElement) ModifyUtil.AddChildAfter(this, anchorBefore, param);
        else if (firstChild.type == (short) NodeType.FORMAL_PARAMETER_LIST) {
          if (param != null)
            anchorBefore = result = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else {
            anchorBefore = this.GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        } else {
          result = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchorBefore = firstChild;
        }
        return (IFormalParameterListNode) result;
      }
    }

    /// <summary>
    /// Returns a fixed label regardless of the node's children, so the declared name never appears
    /// in it.
    /// </summary>
    public override string ToString() {
      return "IDestructorDeclaration";
    }
  }
}
