/*
 * Syntax-tree node classes for C# constructor declarations, constructor initializers and continue
 * statements, plus a shared base for operator declarations. Each stub's GetChildRole assigns a
 * role to a child from its node or token type alone, and the typed accessors fetch children by
 * those roles, casting the single-child result or collecting many into a typed array that is empty
 * when the container child is absent. The Set* methods take a write lock and walk the children in
 * the order the grammar lays them out. At the target slot they replace, delete or insert the given
 * node, and they return null without editing when an earlier required child is missing or out of
 * place. Operator declarations report themselves as static and public and expose their parameters
 * as the local variables of their scope.
 */
using JetBrains.MelbeTra.Lexing;
using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using System;
  using System.Collections;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.Psi.Impl.Resolve;
  using JetBrains.MelbeTra.Psi.CodeStyle;
  using JetBrains.MelbeTra.Shell;
  /// <summary>
  /// Abstract tree node for a constructor declaration. Children are expected in the order:
  /// attribute section, modifiers list, identifier, '(', formal parameter list, ')', constructor
  /// initializer, then a block or a semicolon. The role constants, GetChildRole and the Set* walks
  /// all follow that order.
  /// </summary>
  internal abstract class ConstructorDeclarationStub : TypeMemberDeclarationBase, IConstructorDeclarationNode {
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    /// <summary>
    /// Roles with no named ChildRole member are plain numeric casts. ConstructorInitializerStub
    /// uses the same numbers for different roles, and each class assigns them only through its own
    /// GetChildRole.
    /// </summary>
    public const ChildRole MODIFIERS = ((ChildRole)(36));
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole PARAMS = ((ChildRole)(39));
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
    public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    /// <summary>
    /// Fixes the node type to CONSTRUCTOR_DECLARATION, so this node never changes kind.
    /// </summary>
    public ConstructorDeclarationStub() : base(NodeType.CONSTRUCTOR_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConstructorDeclaration((IConstructorDeclaration) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitConstructorDeclarationNode((IConstructorDeclarationNode) this);
    }

    /// <summary>
    /// The role depends only on the child's type, never on its position. Any type not listed,
    /// including a second identifier or an unexpected token, maps to NONE and cannot be reached
    /// through the role accessors.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type) {
        case (short) CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;
        case NodeType.ATTRIBUTE_SECTION:
          return ChildRole.CSHARP_ATTRIBUTES;
        case (short) CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;
        case NodeType.FORMAL_PARAMETER_LIST:
          return PARAMS;
        case NodeType.CONSTRUCTOR_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
        case (short) CSharpTokenType.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;
        case NodeType.MODIFIERS_LIST:
          return MODIFIERS;
        case NodeType.BLOCK:
          return ChildRole.CSHARP_BLOCK;
        case (short) CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
      }
      return ChildRole.NONE;
    }
    /// <summary>
    /// Returns the raw child that holds the attributes role. A direct cast throws if that child is
    /// not an IAttributeSectionListNode, and a missing child comes back as null.
    /// </summary>
    public IAttributeSectionListNode AttributesInternal {
      get {
        return (IAttributeSectionListNode)FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
      }
    }
    /// <summary>
    /// The body block. It is absent (null) when the declaration ends in a semicolon instead.
    /// </summary>
    public IBlock Body {
      get {
        return (IBlock)FindChildByRole(ChildRole.CSHARP_BLOCK);
      }
    }
    public IConstructorInitializer Initializer {
      get {
        return (IConstructorInitializer)FindChildByRole(ChildRole.CSHARP_INITIALIZER);
      }
    }
    public ITokenNode LPar {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }
    public IIdentifierNode Name {
      get {
        return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }
    public IFormalParameterListNode Params {
      get {
        return (IFormalParameterListNode)FindChildByRole(PARAMS);
      }
    }
    public ITokenNode RPar {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }
    public ITokenNode Semicolon {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }
    /// <summary>
    /// Flattens every attribute of every section into one array by walking three levels: the
    /// attributes child, its CSHARP_SECTIONS children, and each section's ATTRIBUTE_LIST items. For
    /// example, sections holding one and two attributes give an array of three. With no attributes
    /// child the result is an empty IAttribute array, not null.
    /// </summary>
    public IAttribute[] Attributes
    {
      get {
        CompositeElement thisElement = this;
        ArrayList result = new ArrayList();
        CompositeElement list = (CompositeElement) thisElement.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
        if (list != null) {
          foreach (CompositeElement item in list.FindChildrenByRole(ChildRole.CSHARP_SECTIONS)) {
            CompositeElement attrList = (CompositeElement) item.FindChildByRole(ChildRole.ATTRIBUTE_LIST);
            // A section without an attribute list adds nothing, and the loop moves on to the next
            // section.
            if (attrList != null) {
              foreach (TreeElement node in attrList.FindChildrenByRole(ChildRole.CSHARP_ITEMS))
              {
                result.Add(node);
              }
            }
          }
        }
        // The typed ToArray needs every collected node to implement IAttribute; otherwise it
        // throws rather than skipping the node.
        return (IAttribute[]) result.ToArray(typeof(IAttribute));
      }
    }
    /// <summary>
    /// Starts from the shared empty token array, so callers get an empty array, not null, when
    /// there is no modifiers list. Otherwise it returns the list's CSHARP_TOKENS children cast to
    /// ITokenNode[].
    /// </summary>
    public ITokenNode[] ModifiersInternal
    {
      get {
        CompositeElement thisElement = this;
        ITokenNode[] result = EmptyArrays.EMPTY_ITokenNode;
        CompositeElement list = (CompositeElement) thisElement.FindChildByRole(MODIFIERS);
        if (list != null) {
          result = (ITokenNode[]) list.FindChildrenByRole(ChildRole.CSHARP_TOKENS, result);
        }
        return result;
      }
    }
    /// <summary>
    /// Returns the modifiers list child, or null when the declaration has no modifiers.
    /// </summary>
    public IModifiersListNode ModifiersList
    {
      get {
        CompositeElement thisElement = this;
        IModifiersListNode result = null;
        TreeElement node = thisElement.FindChildByRole(MODIFIERS);
        if (node != null) {
          result = (IModifiersListNode) node;
        }
        return result;
      }
    }
    /// <summary>
    /// Finds the enclosing class by climbing exactly two parents. The first must be a ClassBodyStub
    /// holding this node in the CLASS_MEMBER role, and the second a ClassDeclarationStub holding
    /// that body in the CSHARP_BLOCK role. Any other shape, including a struct parent, gives null.
    /// </summary>
    public IClassDeclarationNode MyClassInternal
    {
      get {
        CompositeElement thisElement = this;
        if (thisElement.parent is Psi.Impl.Tree.ClassBodyStub) {
          // The role check uses the parent's own GetChildRole. A ClassBodyStub that does not
          // assign CLASS_MEMBER to a constructor node therefore makes this return null.
          if (thisElement.parent.GetChildRole(thisElement) != ChildRole.CLASS_MEMBER) {
            return null;
          }
          thisElement = thisElement.parent;
        }
        else {
          return null;
        }
        if (thisElement.parent is Psi.Impl.Tree.ClassDeclarationStub) {
          if (thisElement.parent.GetChildRole(thisElement) != ChildRole.CSHARP_BLOCK) {
            return null;
          }
          thisElement = thisElement.parent;
        }
        else {
          return null;
        }
        return (IClassDeclarationNode) thisElement;
      }
    }
    /// <summary>
    /// Same two-step climb as MyClassInternal, except the outer parent must be a
    /// StructDeclarationStub. For any one node, at most one of these two properties is non-null.
    /// </summary>
    public IStructDeclarationNode MyStructInternal
    {
      get {
        CompositeElement thisElement = this;
        if (thisElement.parent is Psi.Impl.Tree.ClassBodyStub) {
          if (thisElement.parent.GetChildRole(thisElement) != ChildRole.CLASS_MEMBER) {
            return null;
          }
          thisElement = thisElement.parent;
        }
        else {
          return null;
        }
        if (thisElement.parent is Psi.Impl.Tree.StructDeclarationStub) {
          if (thisElement.parent.GetChildRole(thisElement) != ChildRole.CSHARP_BLOCK) {
            return null;
          }
          thisElement = thisElement.parent;
        }
        else {
          return null;
        }
        return (IStructDeclarationNode) thisElement;
      }
    }
    /// <summary>
    /// Returns the PARAMETER_DECLARATION children of the formal parameter list. It falls back to
    /// the shared empty array when there is no parameter list child.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations
    {
      get {
        CompositeElement thisElement = this;
        IParameterDeclaration[] result = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement list = (CompositeElement) thisElement.FindChildByRole(PARAMS);
        if (list != null) {
          result = (IParameterDeclaration[]) list.FindChildrenByRole(ChildRole.PARAMETER_DECLARATION, result);
        }
        return result;
      }
    }
    /// <summary>
    /// Sets, replaces or removes the constructor body. The walk steps over the optional attribute
    /// section and modifiers list, requires the identifier, '(', formal parameter list and ')' in
    /// that order, and skips an optional initializer. Any mismatch returns null with the tree
    /// unchanged. Example: for "Foo(int x) : base(x) { }" the walk stops at the block and replaces
    /// it with param.
    /// </summary>
    public virtual IBlock SetBody(IBlock param)
    {
      // The cookie holds the write lock for the whole walk and edit. The using block releases it
      // on every early return as well.
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        // firstChild marks the last child matched; starting from null, the first lookup yields the
        // first child. An optional child is consumed only when present: re-reading from the same
        // firstChild returns that same child, and it is then accepted.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.ATTRIBUTE_SECTION) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IBlock)result;
          }
          if (nextChild.type == NodeType.ATTRIBUTE_SECTION) {
            firstChild = nextChild;
          }
          else {
            return (IBlock)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.MODIFIERS_LIST) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IBlock)result;
          }
          if (nextChild.type == NodeType.MODIFIERS_LIST) {
            firstChild = nextChild;
          }
          else {
            return (IBlock)result;
          }
        }
        // The identifier is required. A declaration whose name is missing or out of place makes
        // every later edit in this method a no-op that returns null.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IBlock)result;
        }
        if (nextChild.type == (short) CSharpTokenType.IDENTIFIER) {
          firstChild = nextChild;
        }
        else {
          return (IBlock)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IBlock)result;
        }
        if (nextChild.type == (short) CSharpTokenType.LPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IBlock)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IBlock)result;
        }
        // A FORMAL_PARAMETER_LIST node must sit between the parentheses. If the tree has none
        // there, the body cannot be set and null is returned.
        if (nextChild.type == NodeType.FORMAL_PARAMETER_LIST) {
          firstChild = nextChild;
        }
        else {
          return (IBlock)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IBlock)result;
        }
        if (nextChild.type == (short) CSharpTokenType.RPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IBlock)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.CONSTRUCTOR_INITIALIZER) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IBlock)result;
          }
          if (nextChild.type == NodeType.CONSTRUCTOR_INITIALIZER) {
            firstChild = nextChild;
          }
          else {
            return (IBlock)result;
          }
        }
        // At the body slot there are four cases. With no child left, param is appended after the
        // last matched child. An existing block is replaced, or deleted when param is null. A
        // semicolon is handled in the next branch, and any other child gets param inserted before
        // it.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == NodeType.BLOCK) {
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else if (nextChild.type == (short) CSharpTokenType.SEMICOLON) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
          }
          else if (nextChild.type == (short) CSharpTokenType.SEMICOLON) {
            if (param != null) {
              result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
            }
            else {
              firstChild = this.GetNextFilteredChild(nextChild);
              ModifyUtil.DeleteChild(nextChild);
            }
          }
          else {
            result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
            firstChild = nextChild;
          }
        }
        else {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
          }
          else if (nextChild.type == NodeType.BLOCK) {
            if (param != null) {
              result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
            }
            else {
              firstChild = this.GetNextFilteredChild(nextChild);
              ModifyUtil.DeleteChild(nextChild);
            }
          }
          else {
            result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
            firstChild = nextChild;
          }
        }
        // Returns the node now in the tree: the result of the replace or insert, or null after a
        // deletion or a failed walk.
        return (IBlock)result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the constructor initializer. The walk through ')' is the same as
    /// in SetBody. Example: for "Foo() { }" the next child is the block, so the new initializer is
    /// inserted before it.
    /// </summary>
    public virtual IConstructorInitializer SetInitializer(IConstructorInitializer param)
    {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.ATTRIBUTE_SECTION) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IConstructorInitializer)result;
          }
          if (nextChild.type == NodeType.ATTRIBUTE_SECTION) {
            firstChild = nextChild;
          }
          else {
            return (IConstructorInitializer)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.MODIFIERS_LIST) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IConstructorInitializer)result;
          }
          if (nextChild.type == NodeType.MODIFIERS_LIST) {
            firstChild = nextChild;
          }
          else {
            return (IConstructorInitializer)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IConstructorInitializer)result;
        }
        if (nextChild.type == (short) CSharpTokenType.IDENTIFIER) {
          firstChild = nextChild;
        }
        else {
          return (IConstructorInitializer)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IConstructorInitializer)result;
        }
        if (nextChild.type == (short) CSharpTokenType.LPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IConstructorInitializer)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IConstructorInitializer)result;
        }
        if (nextChild.type == NodeType.FORMAL_PARAMETER_LIST) {
          firstChild = nextChild;
        }
        else {
          return (IConstructorInitializer)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IConstructorInitializer)result;
        }
        if (nextChild.type == (short) CSharpTokenType.RPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IConstructorInitializer)result;
        }
        // Nothing after ')' means the declaration ends there, so the initializer is appended as
        // the last child.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == NodeType.CONSTRUCTOR_INITIALIZER) {
          // A null param deletes the existing initializer and returns null; a non-null one
          // replaces it.
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          firstChild = nextChild;
        }
        return (IConstructorInitializer)result;
      }
    }

    /// <summary>
    /// Only the optional attribute section comes before the modifiers slot, so a declaration that
    /// starts with the identifier gets the new modifiers list inserted before the name.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.ATTRIBUTE_SECTION) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IModifiersListNode)result;
          }
          if (nextChild.type == NodeType.ATTRIBUTE_SECTION) {
            firstChild = nextChild;
          }
          else {
            return (IModifiersListNode)result;
          }
        }
        // With no children at all, the list is appended as the first child.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == NodeType.MODIFIERS_LIST) {
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          firstChild = nextChild;
        }
        return (IModifiersListNode)result;
      }
    }
    /// <summary>
    /// Sets or removes the name identifier after skipping the optional attribute section and
    /// modifiers list. If the next child is not an identifier, param is inserted before it.
    /// </summary>
    public virtual IIdentifierNode SetName(IIdentifierNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.ATTRIBUTE_SECTION) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IIdentifierNode)result;
          }
          if (nextChild.type == NodeType.ATTRIBUTE_SECTION) {
            firstChild = nextChild;
          }
          else {
            return (IIdentifierNode)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.MODIFIERS_LIST) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IIdentifierNode)result;
          }
          if (nextChild.type == NodeType.MODIFIERS_LIST) {
            firstChild = nextChild;
          }
          else {
            return (IIdentifierNode)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == (short) CSharpTokenType.IDENTIFIER) {
          // A null param deletes the existing identifier, which leaves later Set* walks unable to
          // get past the name slot.
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          firstChild = nextChild;
        }
        return (IIdentifierNode)result;
      }
    }

    /// <summary>
    /// Replaces, removes or inserts the formal parameter list. The walk stops right after '('; if
    /// ')' follows directly, the new list is inserted before it.
    /// </summary>
    public virtual IFormalParameterListNode SetParams(IFormalParameterListNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.ATTRIBUTE_SECTION) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IFormalParameterListNode)result;
          }
          if (nextChild.type == NodeType.ATTRIBUTE_SECTION) {
            firstChild = nextChild;
          }
          else {
            return (IFormalParameterListNode)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild != null && nextChild.type == NodeType.MODIFIERS_LIST) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IFormalParameterListNode)result;
          }
          if (nextChild.type == NodeType.MODIFIERS_LIST) {
            firstChild = nextChild;
          }
          else {
            return (IFormalParameterListNode)result;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IFormalParameterListNode)result;
        }
        if (nextChild.type == (short) CSharpTokenType.IDENTIFIER) {
          firstChild = nextChild;
        }
        else {
          return (IFormalParameterListNode)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IFormalParameterListNode)result;
        }
        if (nextChild.type == (short) CSharpTokenType.LPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IFormalParameterListNode)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == NodeType.FORMAL_PARAMETER_LIST) {
          // Deleting the list (null param) also makes SetBody and SetInitializer return null
          // afterwards, because their walks require the list.
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          firstChild = nextChild;
        }
        return (IFormalParameterListNode)result;
      }
    }

    public virtual IAttribute AddAttributeBefore(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeBefore");
    }
  
    public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddParameterDeclarationBefore");
    }

    public virtual IAttribute AddAttributeAfter(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeAfter");
    }
  
    public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddParameterDeclarationAfter");
    }

    public virtual void RemoveAttribute(IAttribute param)
    {
      throw new NotImplementedException("RemoveAttribute");
    }
  
    public virtual void RemoveParameterDeclaration(IParameterDeclaration param)
    {
      throw new NotImplementedException("RemoveParameterDeclaration");
    }

    /// <summary>
    /// Returns the interface name as a fixed label rather than any source text of the declaration.
    /// </summary>
    public override string ToString()
    {
      return "IConstructorDeclaration";
    }
  }  

  /// <summary>
  /// Abstract tree node for a constructor initializer, with children in the order ':', 'this' or
  /// 'base', '(', argument list, ')'.
  /// </summary>
  internal abstract class ConstructorInitializerStub : CompositeElement {
    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
    public const ChildRole KEYWORD = ((ChildRole)(36));
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole ARGUMENT_LIST = ((ChildRole)(39));
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    /// <summary>
    /// Fixes the node type to CONSTRUCTOR_INITIALIZER.
    /// </summary>
    public ConstructorInitializerStub() : base(NodeType.CONSTRUCTOR_INITIALIZER)
    {
    }

    /// <summary>
    /// Both 'this' and 'base' map to the same KEYWORD role, so callers read Instance and compare
    /// the token type to tell them apart.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type) {
        case (short) CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;
        case (short) CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;
        case NodeType.ARGUMENT_LIST:
          return ARGUMENT_LIST;
        case (short) CSharpTokenType.COLON:
          return ChildRole.CSHARP_COLON;
        case (short) CSharpTokenType.THIS_KEYWORD:
          return KEYWORD;
        case (short) CSharpTokenType.BASE_KEYWORD:
          return KEYWORD;
      }
      return ChildRole.NONE;
    }
    public IArgumentListNode ArgumentList {
      get {
        return (IArgumentListNode)FindChildByRole(ARGUMENT_LIST);
      }
    }
    public ITokenNode Colon {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_COLON);
      }
    }
    /// <summary>
    /// Returns whichever of 'this' or 'base' is present, or null if neither is.
    /// </summary>
    public ITokenNode Instance {
      get {
        return (ITokenNode)FindChildByRole(KEYWORD);
      }
    }
    public ITokenNode LPar {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }
    public ITokenNode RPar {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }
    /// <summary>
    /// Returns the CSHARP_ARGUMENTS children of the argument list, or the shared empty array when
    /// there is no argument list child.
    /// </summary>
    public IArgument[] Arguments
    {
      get {
        CompositeElement thisElement = this;
        IArgument[] result = EmptyArrays.EMPTY_IArgument;
        CompositeElement list = (CompositeElement) thisElement.FindChildByRole(ARGUMENT_LIST);
        if (list != null) {
          result = (IArgument[]) list.FindChildrenByRole(ChildRole.CSHARP_ARGUMENTS, result);
        }
        return result;
      }
    }
    /// <summary>
    /// Sets, replaces or removes the argument list. The walk requires ':' as the first child, then
    /// 'base' or 'this', then '('. Example: for ": base(a, b)" it reaches the ARGUMENT_LIST child
    /// and replaces it with param, or deletes it when param is null.
    /// </summary>
    public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement firstChild, nextChild, result = null;
        firstChild = null;
        // The colon must be the very first child; an initializer that starts with anything else
        // returns null unchanged.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IArgumentListNode)result;
        }
        if (nextChild.type == (short) CSharpTokenType.COLON) {
          firstChild = nextChild;
        }
        else {
          return (IArgumentListNode)result;
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        // 'base' is tried first, then 'this'. Exactly one keyword is consumed, and the re-read
        // from the same firstChild returns the keyword already tested.
        if (nextChild != null && nextChild.type == (short) CSharpTokenType.BASE_KEYWORD) {
          nextChild = this.GetNextFilteredChild(firstChild);
          if (nextChild == null) {
            return (IArgumentListNode)result;
          }
          if (nextChild.type == (short) CSharpTokenType.BASE_KEYWORD) {
            firstChild = nextChild;
          }
          else {
            return (IArgumentListNode)result;
          }
        }
        else {
          if (nextChild != null && nextChild.type == (short) CSharpTokenType.THIS_KEYWORD) {
            nextChild = this.GetNextFilteredChild(firstChild);
            if (nextChild == null) {
              return (IArgumentListNode)result;
            }
            if (nextChild.type == (short) CSharpTokenType.THIS_KEYWORD) {
              firstChild = nextChild;
            }
            else {
              return (IArgumentListNode)result;
            }
          }
          else {
            // Neither keyword is present in the keyword position, so nothing is edited.
            return null;
          }
        }
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          return (IArgumentListNode)result;
        }
        if (nextChild.type == (short) CSharpTokenType.LPARENTH) {
          firstChild = nextChild;
        }
        else {
          return (IArgumentListNode)result;
        }
        // If ')' or any other child follows '(' directly, the new argument list is inserted before
        // it; with no child left, it is appended.
        nextChild = this.GetNextFilteredChild(firstChild);
        if (nextChild == null) {
          result = firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, firstChild, param);
        }
        else if (nextChild.type == NodeType.ARGUMENT_LIST) {
          if (param != null) {
            result = firstChild = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          }
          else {
            firstChild = this.GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          firstChild = nextChild;
        }
        return (IArgumentListNode)result;
      }
    }
    public virtual IArgument AddArgumentBefore(IArgument param, IArgument anchor)
    {
      throw new NotImplementedException("AddArgumentBefore");
    }

    public virtual IArgument AddArgumentAfter(IArgument param, IArgument anchor)
    {
      throw new NotImplementedException("AddArgumentAfter");
    }

    public virtual void RemoveArgument(IArgument param)
    {
      throw new NotImplementedException("RemoveArgument");
    }

    public override string ToString()
    {
      return "IConstructorInitializer";
    }
  }  

  /// <summary>
  /// Concrete node for a continue statement, made of the 'continue' keyword and a semicolon. The
  /// internal constructor limits creation to this assembly.
  /// </summary>
  internal class ContinueStatementStub : StatementBase, IContinueStatementNode, IContinueStatement {
    /// <summary>
    /// This numeric role is assigned to the 'continue' keyword only by this class's GetChildRole.
    /// </summary>
    public const ChildRole KEYWORD = ((ChildRole)(35));
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    internal ContinueStatementStub() : base(NodeType.CONTINUE_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitContinueStatement((IContinueStatement) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitContinueStatementNode((IContinueStatementNode) this);
    }

    /// <summary>
    /// Any child other than the keyword or semicolon gets NONE and is invisible to both accessors.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type) {
        case (short) CSharpTokenType.CONTINUE_KEYWORD:
          return KEYWORD;
        case (short) CSharpTokenType.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;
      }
      return ChildRole.NONE;
    }
    /// <summary>
    /// Returns null when the statement tree has no 'continue' token.
    /// </summary>
    public ITokenNode ContinueKeyword {
      get {
        return (ITokenNode)FindChildByRole(KEYWORD);
      }
    }
    public ITokenNode Semicolon {
      get {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    public override string ToString()
    {
      return "IContinueStatement";
    }
  }  


  /// <summary>
  /// Shared base for operator declaration nodes, which are also local scopes whose variables are
  /// the operator's parameters.
  /// </summary>
  internal abstract class OperatorDeclarationBase : TypeMemberDeclarationBase, ILocalScope {
    public OperatorDeclarationBase(short type) : base(type)
    {
    }

    /// <summary>
    /// Reports every operator as static regardless of its modifiers list.
    /// </summary>
    public override bool IsStatic
    {
      get { return true; }
    }

    /// <summary>
    /// Only valid on nodes that also implement IOperatorDeclarationNode, as the assert checks. It
    /// builds a new type usage from the IType together with the current TypeUsage and stores it
    /// through SetTypeUsage.
    /// </summary>
    public void SetReturnType(IType type) {
      Logger.Assert(this is IOperatorDeclarationNode);
      ((IOperatorDeclarationNode)this).SetTypeUsage(CSharpParserUtil.TypeUsage(type, ((IOperatorDeclarationNode)this).TypeUsage));
    }

    /// <summary>
    /// Reports public access for every operator, without reading modifiers.
    /// </summary>
    public override AccessRights GetAccessRights()
    {
      return AccessRights.PUBLIC;
    }
    /// <summary>
    /// Registers this operator as a function in the symbol table at the given level. The double
    /// cast requires the node to implement both IOperator and IFunction.
    /// </summary>
    public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
    {
      ResolveUtil.AddDeclarations(table, (IFunction) (IOperator) this, level);
    }
    /// <summary>
    /// Operators contribute no declarations positioned relative to an element, so both positional
    /// hooks leave the table unchanged.
    /// </summary>
    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
    {
    }
    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
    {
    }

    #region ILocalScope implementation

    /// <summary>
    /// Exposes the operator's parameters as the scope's local variables. With no parameters it
    /// returns the shared empty variable array instead of allocating.
    /// </summary>
    public IVariable[] LocalVariables
    {
      get
      {
        IParameter[] parameters = ((IOperator) this).Parameters;
        if (parameters.Length == 0) {
          return EmptyArray.VARIABLE;
        }
        // Copies the parameters into a fresh IVariable array, so changing the returned array does
        // not change the operator's Parameters array.
        IVariable[] result = new IVariable[parameters.Length];
        parameters.CopyTo(result, 0);
        return result;
      }
    }
    #endregion

    /// <summary>
    /// Doc-comment lookup and replacement are both delegated to XMLDocUtil, with this node as the
    /// owner.
    /// </summary>
    public IDocCommentBlockNode GetDocCommentBlockNode()
    {
      return XMLDocUtil.GetDocCommentBlockNode(this);
    }

    public void SetDocCommentBlockNode(IDocCommentBlockNode node)
    {
      XMLDocUtil.SetDocCommentBlockNode(this, node);
    }
  }
}
