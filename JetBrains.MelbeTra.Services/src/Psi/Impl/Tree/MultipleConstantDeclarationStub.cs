/*
 * Models a declaration of one or more constants as a tree node whose children come in a fixed
 * order: attributes (174), modifiers (236), the const keyword (23), the type (267), declarators
 * (190) separated by commas (96), then a semicolon (95). GetChildRole tags each child with a role,
 * and the getters read children by that role. Each setter takes a write lock and walks the
 * children in that order. It skips optional parts, stops with null if a required one is missing,
 * and then replaces, deletes or inserts the target slot. Adding and removing declarators is handed
 * to ChildRoleUtil, with commas as separators.
 */
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Shell;

  internal abstract class MultipleConstantDeclarationStub
              : CompositeElement
              , IMultipleConstantDeclarationNode, IModifiersListOwnerNode {
    #region ChildRole constants

    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    /// <summary>
    /// Role 36 is the same value MethodDeclarationStub uses for its modifiers list; GetChildRole
    /// gives it to element type 236, the type ModifiersListStub passes to its base.
    /// </summary>
    public const ChildRole MODIFIERS = (ChildRole)36;
    /// <summary>
    /// Only token type 23 gets this role, and ConstKeyword is its one reader.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole)37;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    /// <summary>
    /// This role is used by GetChildRole for type 190, by the Declarators lookup and by the
    /// ChildRoleUtil calls below, so all three must stay in step.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole)39;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    #endregion

    public MultipleConstantDeclarationStub()
      : base(237) {
      }

    /// <summary>
    /// Double dispatch: the visitor gets this node through its constant-declaration overload.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitMultipleConstantDeclarationNode(this);
    }

    /// <summary>
    /// Any element type not listed gets NONE, so no role lookup in this class ever returns it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case 96:
          return ChildRole.CSHARP_COMMA;
        case 190:
          return DECLARATOR;
        case 174:
          return ChildRole.CSHARP_ATTRIBUTES;
        case 236:
          return MODIFIERS;
        case 267:
          return ChildRole.CSHARP_TYPE;
        case 95:
          return ChildRole.CSHARP_SEMICOLON;
        case 23:
          return KEYWORD;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Returns the section list node itself, while MethodDeclarationStub.Attributes flattens
    /// sections into an IAttribute array.
    /// </summary>
    public IAttributeSectionListNode Attributes {
      get {return (IAttributeSectionListNode)FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);}
    }

    /// <summary>
    /// Role 10 is used here, while GetChildRole maps commas to CSHARP_COMMA, so the comma lookup
    /// depends on those two matching.
    /// </summary>
    public ITokenNode[] Comma {
      get {return (ITokenNode[])FindChildrenByRole((ChildRole)10, EmptyArrays.EMPTY_ITokenNode);}
    }

    public ITokenNode ConstKeyword {
      get {return (ITokenNode)FindChildByRole(KEYWORD);}
    }

    /// <summary>
    /// The declarators are the separate constants in one declaration, returned in source order. The
    /// result is empty rather than null when there are none.
    /// </summary>
    public IMultipleDeclarationMemberNode[] Declarators {
      get {return (IMultipleDeclarationMemberNode[])FindChildrenByRole(DECLARATOR, EmptyArrays.EMPTY_IMultipleDeclarationMemberNode);}
    }

    /// <summary>
    /// Null when the declaration has no modifiers list.
    /// </summary>
    public IModifiersListNode ModifiersList {
      get {return (IModifiersListNode)FindChildByRole(MODIFIERS);}
    }

    public ITokenNode Semicolon {
      get {return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);}
    }

    public ITypeUsageNode TypeUsage {
      get {return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE);}
    }

    /// <summary>
    /// Attributes always come first, so only the first filtered child is examined. An empty node
    /// gets the attributes appended with a null anchor.
    /// </summary>
    public virtual IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param) {
      // IsPhysical decides how the lock is taken, and the finally block disposes the cookie on
      // every return path.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        // A null anchor starts the walk at the first filtered child.
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (IAttributeSectionListNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 174) {
          if(param != null) {
            return (IAttributeSectionListNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        // Any other first child, such as a modifiers list, stays in place, and the attributes are
        // inserted ahead of it.
        return (IAttributeSectionListNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// The modifiers slot sits after the optional attributes. A null param deletes an existing
    /// list.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        // last moves only when the optional part is present, so the next call reads the same child
        // again when it is absent.
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (IModifiersListNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 236) {
          if(param != null) {
            return (IModifiersListNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        return (IModifiersListNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Unlike methods, the type comes after the const keyword (23). If that keyword is missing,
    /// this returns null and leaves the tree unchanged.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 236)
          last = newChild;
        // Example: children [modifiers, const, type]. The first call returns the modifiers, not
        // 174, so last stays null. The second returns them again and last moves to them. This
        // third call returns the const keyword.
        newChild = GetNextFilteredChild(last);
        // The keyword is required, so a declaration without it gets no type from this method.
        if(newChild == null || newChild.type != 23)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (ITypeUsageNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 267) {
          if(param != null) {
            return (ITypeUsageNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        // If a declarator follows the keyword directly, the type is inserted in front of it.
        return (ITypeUsageNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    public override string ToString() {
      return "IMultipleConstantDeclaration";
    }

    public IMultipleDeclarationMemberNode AddDeclaratorBefore(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      // The comma token type is passed so that ChildRoleUtil can place separators between
      // declarators, and DECLARATOR keeps new items visible to the Declarators getter.
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemBefore(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public IMultipleDeclarationMemberNode AddDeclaratorAfter(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemAfter(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public void RemoveDeclarator(IMultipleDeclarationMemberNode param)
    {
      // The comma token type is passed here as in the add methods, so removal deals with the same
      // separators.
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
