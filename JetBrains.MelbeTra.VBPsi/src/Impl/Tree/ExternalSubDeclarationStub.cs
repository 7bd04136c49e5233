/*
 * Models one external sub declaration node in a syntax tree and gives typed read and write access
 * to its children. GetChildRole maps each child's element or token type to a role constant, and
 * every typed property getter finds its child through that role with FindChildByRole. Each Set
 * method walks the children before its own slot in the order attribute list, modifier list,
 * Declare keyword, charset modifier, Sub keyword, identifier, library clause, alias clause,
 * parameter list. It skips the optional kinds and requires the others, and the last child it
 * passes becomes the anchor. It then inserts, replaces or deletes at that slot through
 * ModificationUtil inside a WriteLockCookie scope.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Derives from MethodDeclarationBase and is built with ElementType.EXTERNAL_SUB_DECLARATION by
  /// its internal constructor; the same object serves as both the tree-node interface and the
  /// declaration interface it implements.
  /// </summary>
  internal class ExternalSubDeclarationStub : MethodDeclarationBase, IExternalSubDeclarationNode, IExternalSubDeclaration
  {
    public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationAfter");
    }

    public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddParameterDeclarationBefore");
    }

    public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveParameterDeclaration");
    }


    /// <summary>
    /// Role numbers returned by GetChildRole and passed to FindChildByRole; a child whose type is
    /// not listed in GetChildRole gets role 0, so none of the typed accessors below can return it.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    public const short MODIFIERS_LIST = 102;
    public const short DECLARE_KEYWORD = 103;
    public const short CHARSET_MODIFIER = 104;
    public const short SUB_KEYWORD = 105;
    public const short VB_NAME = 37;
    public const short LIBRARY_CLAUSE = 107;
    public const short ALIAS_CLAUSE = 108;
    public const short VB_PARAMETERS_LIST = 33;

    /// <summary>
    /// Role of each parameter inside the parameter list node; ParameterDeclarations queries it on
    /// that child list, not on this node's own children.
    /// </summary>
    private const short VB_PARAMETER = 102;

    /// <summary>
    /// Tags the node with EXTERNAL_SUB_DECLARATION; the constructor is internal, so only code in
    /// this assembly can create the node.
    /// </summary>
    internal ExternalSubDeclarationStub() : base(ElementType.EXTERNAL_SUB_DECLARATION)
    {
    }

    /// <summary>
    /// Double dispatch: an element visitor reaches VisitExternalSubDeclaration with this node typed
    /// as the declaration interface.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitExternalSubDeclaration(this);
    }

    /// <summary>
    /// Tree-node visitors get VisitExternalSubDeclarationNode instead, so each visitor kind sees
    /// the node through its own interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExternalSubDeclarationNode(this);
    }

    /// <summary>
    /// Checks the child's type against each known kind in turn and returns on the first match; any
    /// other type gets 0. Example: a LIBRARY_CLAUSE child fails the first eight tests and returns
    /// 107.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == ElementType.CHARSET_MODIFIER) return CHARSET_MODIFIER;
      if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.ALIAS_CLAUSE) return ALIAS_CLAUSE;
      if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;
      // Keyword tokens are matched by TokenType, the composite children by ElementType.
      if (child.type == TokenType.SUB_KEYWORD) return SUB_KEYWORD;
      if (child.type == TokenType.DECLARE_KEYWORD) return DECLARE_KEYWORD;
      if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      if (child.type == ElementType.LIBRARY_CLAUSE) return LIBRARY_CLAUSE;
      else return 0;
    }

    // -------------------- Target --------------------
    public IAliasClauseNode AliasClause
		{
      // Each accessor returns whatever FindChildByRole picks for its role, cast to the matching
      // node interface; the cast works because GetChildRole gives that role only to children of
      // the matching element type.
      get { return (IAliasClauseNode) FindChildByRole(ALIAS_CLAUSE); }
		}

    public IAttributeListNode AttributeList
		{
      get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); }
		}

    public ICharsetModifierNode CharsetModifier
		{
      get { return (ICharsetModifierNode) FindChildByRole(CHARSET_MODIFIER); }
		}

    public ITokenNode DeclareKeyword
		{
      get { return (ITokenNode) FindChildByRole(DECLARE_KEYWORD); }
		}

    public ILibraryClauseNode LibraryClause
		{
      get { return (ILibraryClauseNode) FindChildByRole(LIBRARY_CLAUSE); }
		}

    public IModifierListNode ModifierList
		{
      get { return (IModifierListNode) FindChildByRole(MODIFIERS_LIST); }
		}

    public IVBIdentifierNode Name
		{
      get { return (IVBIdentifierNode) FindChildByRole(VB_NAME); }
		}

    public IParameterListNode ParameterList
		{
      get { return (IParameterListNode) FindChildByRole(VB_PARAMETERS_LIST); }
		}

    public ITokenNode SubKeyword
		{
      get { return (ITokenNode) FindChildByRole(SUB_KEYWORD); }
		}

    // -------------------- Non-specific methods --------------------
    public IParameterDeclaration[] ParameterDeclarations
		{
			get
			{
        // The parameter list is fetched as CompositeElement so that its own children can be
        // searched by role.
        var paramList = (CompositeElement) FindChildByRole(VB_PARAMETERS_LIST);
				// Shared empty array: the result when the node has no parameter list, and also the
				// second argument of FindChildrenByRole.
				IParameterDeclaration[] results = EmptyArrays.EMPTY_IParameterDeclaration;
        if (paramList != null) {
          // Searches only the parameter list's direct children for the VB_PARAMETER role.
          results = (IParameterDeclaration[]) paramList.FindChildrenByRole(VB_PARAMETER, results);
        }

				return results;
			}
		}

    // -------------------- Modifier Commands --------------------
    public virtual IAliasClauseNode SetAliasClause(IAliasClauseNode param)
    {
      // All edits happen inside this WriteLockCookie scope, created from IsPhysical(); the using
      // block disposes it on every return path, including the early null returns.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        // Optional attribute list: when the first child is one it becomes the anchor; when absent,
        // the walk continues from the same null anchor.
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IAliasClauseNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (IAliasClauseNode) foundElement;
          }
        // Optional modifier list, handled the same way as the attribute list.
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.MODIFIER_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IAliasClauseNode) foundElement;
            if (previousElement.type == ElementType.MODIFIER_LIST)
              anchor = previousElement;
            else return (IAliasClauseNode) foundElement;
          }
        // The Declare keyword is required: if the next child is missing or of another type, the
        // method returns null (foundElement is still null) and leaves the tree unchanged.
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IAliasClauseNode) foundElement;
        if (previousElement.type == TokenType.DECLARE_KEYWORD)
          anchor = previousElement;
        else return (IAliasClauseNode) foundElement;
        // Optional charset modifier after Declare, skipped when absent.
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.CHARSET_MODIFIER)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IAliasClauseNode) foundElement;
            if (previousElement.type == ElementType.CHARSET_MODIFIER)
              anchor = previousElement;
            else return (IAliasClauseNode) foundElement;
          }
        // The Sub keyword, identifier and library clause are each required in this order; the
        // alias clause slot lies right after the library clause.
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IAliasClauseNode) foundElement;
        if (previousElement.type == TokenType.SUB_KEYWORD)
          anchor = previousElement;
        else return (IAliasClauseNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IAliasClauseNode) foundElement;
        if (previousElement.type == ElementType.V_B_IDENTIFIER)
          anchor = previousElement;
        else return (IAliasClauseNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IAliasClauseNode) foundElement;
        if (previousElement.type == ElementType.LIBRARY_CLAUSE)
          anchor = previousElement;
        else return (IAliasClauseNode) foundElement;

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        // Nothing follows the library clause: a non-null param is added after it, and clearing a
        // clause that does not exist returns null.
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.ALIAS_CLAUSE)
        {
          // An alias clause already sits in the slot: it is replaced by param, or deleted when
          // param is null; in the delete case the removed node is what the method returns.
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          if (param == null) return null;
          // Another child, such as the parameter list, occupies the slot, so param goes before it.
          // Example: children Declare, Sub, F, Lib "k", parameter list; the walk anchors on Lib
          // "k", meets the parameter list, and inserts the alias clause before it.
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        // Returns the node from ModificationUtil's insert or replace, or the removed node after a
        // delete.
        return (IAliasClauseNode) foundElement;
      }
    }
    
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      // Attribute lists come first, so no walk is needed: the anchor stays null and the slot is
      // the first filtered child.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        // The node has no filtered children: param is added with a null anchor, and clearing on
        // such a node returns null.
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.ATTRIBUTE_LIST)
        {
          // The first child is already an attribute list: it is replaced, or deleted when param is
          // null.
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          // The first child is of some other kind, so param is placed before it.
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (IAttributeListNode) foundElement;
      }
    }
    
    public virtual ICharsetModifierNode SetCharsetModifier(ICharsetModifierNode param)
    {
      // The charset modifier slot follows the Declare keyword, so this walk passes only the
      // optional attribute and modifier lists and the required Declare keyword.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (ICharsetModifierNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (ICharsetModifierNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.MODIFIER_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (ICharsetModifierNode) foundElement;
            if (previousElement.type == ElementType.MODIFIER_LIST)
              anchor = previousElement;
            else return (ICharsetModifierNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        // Without a Declare keyword the method returns null and changes nothing, even when param
        // is non-null.
        if (previousElement == null) return (ICharsetModifierNode) foundElement;
        if (previousElement.type == TokenType.DECLARE_KEYWORD)
          anchor = previousElement;
        else return (ICharsetModifierNode) foundElement;

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        // Example: children Declare, Sub, F and so on; the child after Declare is Sub, not a
        // charset modifier, so a non-null param is inserted before Sub, while a null param returns
        // null.
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.CHARSET_MODIFIER)
        {
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (ICharsetModifierNode) foundElement;
      }
    }
    
    public virtual ILibraryClauseNode SetLibraryClause(ILibraryClauseNode param)
    {
      // Walks up to the identifier, since the library clause slot comes right after the name.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (ILibraryClauseNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (ILibraryClauseNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.MODIFIER_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (ILibraryClauseNode) foundElement;
            if (previousElement.type == ElementType.MODIFIER_LIST)
              anchor = previousElement;
            else return (ILibraryClauseNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (ILibraryClauseNode) foundElement;
        if (previousElement.type == TokenType.DECLARE_KEYWORD)
          anchor = previousElement;
        else return (ILibraryClauseNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.CHARSET_MODIFIER)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (ILibraryClauseNode) foundElement;
            if (previousElement.type == ElementType.CHARSET_MODIFIER)
              anchor = previousElement;
            else return (ILibraryClauseNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (ILibraryClauseNode) foundElement;
        if (previousElement.type == TokenType.SUB_KEYWORD)
          anchor = previousElement;
        else return (ILibraryClauseNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (ILibraryClauseNode) foundElement;
        // A missing or misplaced name stops the walk: the method returns null without inserting
        // anything.
        if (previousElement.type == ElementType.V_B_IDENTIFIER)
          anchor = previousElement;
        else return (ILibraryClauseNode) foundElement;

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.LIBRARY_CLAUSE)
        {
          // An existing library clause is replaced, or removed when param is null; after removal,
          // SetAliasClause and SetParameterList find no required library clause and return null
          // without changes.
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (ILibraryClauseNode) foundElement;
      }
    }
    
    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    {
      // Modifier lists follow only the optional attribute lists, so the walk stops after them;
      // with no attribute list the anchor stays null.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IModifierListNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (IModifierListNode) foundElement;
          }

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        // Example: children Declare, Sub and so on with no attributes; the first child is Declare,
        // not a modifier list, so a non-null param is inserted before Declare.
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.MODIFIER_LIST)
        {
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (IModifierListNode) foundElement;
      }
    }
    
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      // The identifier slot follows the Sub keyword; the walk requires Declare and Sub and skips
      // the optional lists and the charset modifier.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IVBIdentifierNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (IVBIdentifierNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.MODIFIER_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IVBIdentifierNode) foundElement;
            if (previousElement.type == ElementType.MODIFIER_LIST)
              anchor = previousElement;
            else return (IVBIdentifierNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IVBIdentifierNode) foundElement;
        if (previousElement.type == TokenType.DECLARE_KEYWORD)
          anchor = previousElement;
        else return (IVBIdentifierNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.CHARSET_MODIFIER)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IVBIdentifierNode) foundElement;
            if (previousElement.type == ElementType.CHARSET_MODIFIER)
              anchor = previousElement;
            else return (IVBIdentifierNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IVBIdentifierNode) foundElement;
        if (previousElement.type == TokenType.SUB_KEYWORD)
          anchor = previousElement;
        else return (IVBIdentifierNode) foundElement;

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.V_B_IDENTIFIER)
        {
          // An existing identifier is replaced by param; passing null deletes the name, after
          // which SetLibraryClause, SetAliasClause and SetParameterList each return null, because
          // all three require an identifier.
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (IVBIdentifierNode) foundElement;
      }
    }
    
    public virtual IParameterListNode SetParameterList(IParameterListNode param)
    {
      // The parameter list is the last slot, so this is the longest walk: it requires Declare,
      // Sub, the identifier and the library clause, and skips the optional lists, the charset
      // modifier and the alias clause.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // position of newly added element
        TreeElement anchor = null;
        TreeElement previousElement = GetNextFilteredChild(anchor); // first element, can be null

        // find element before new child
        TreeElement foundElement = null;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ATTRIBUTE_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IParameterListNode) foundElement;
            if (previousElement.type == ElementType.ATTRIBUTE_LIST)
              anchor = previousElement;
            else return (IParameterListNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.MODIFIER_LIST)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IParameterListNode) foundElement;
            if (previousElement.type == ElementType.MODIFIER_LIST)
              anchor = previousElement;
            else return (IParameterListNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IParameterListNode) foundElement;
        if (previousElement.type == TokenType.DECLARE_KEYWORD)
          anchor = previousElement;
        else return (IParameterListNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.CHARSET_MODIFIER)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IParameterListNode) foundElement;
            if (previousElement.type == ElementType.CHARSET_MODIFIER)
              anchor = previousElement;
            else return (IParameterListNode) foundElement;
          }
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IParameterListNode) foundElement;
        if (previousElement.type == TokenType.SUB_KEYWORD)
          anchor = previousElement;
        else return (IParameterListNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IParameterListNode) foundElement;
        if (previousElement.type == ElementType.V_B_IDENTIFIER)
          anchor = previousElement;
        else return (IParameterListNode) foundElement;
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement == null) return (IParameterListNode) foundElement;
        if (previousElement.type == ElementType.LIBRARY_CLAUSE)
          anchor = previousElement;
        else return (IParameterListNode) foundElement;
        // The alias clause is optional here, unlike in SetAliasClause where it is the target; with
        // none present, the anchor stays on the library clause.
        previousElement = GetNextFilteredChild(anchor);
        if (previousElement != null)
          if (previousElement.type == ElementType.ALIAS_CLAUSE)
          {
            previousElement = GetNextFilteredChild(anchor);
            if (previousElement == null) return (IParameterListNode) foundElement;
            if (previousElement.type == ElementType.ALIAS_CLAUSE)
              anchor = previousElement;
            else return (IParameterListNode) foundElement;
          }

        // insert new child or delete/replace old one
        foundElement = GetNextFilteredChild(anchor);
        // When nothing follows the anchor, a non-null param is appended after the library clause
        // or the alias clause.
        if (foundElement == null)
        {
          if (param == null) return null;
          foundElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (foundElement.type == ElementType.PARAMETER_LIST)
        {
          // Replacing swaps the whole list node, so ParameterDeclarations afterwards reads the
          // parameters of the new list.
          if (param != null)
            foundElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(foundElement, param);
          else     
          {
            anchor = GetNextFilteredChild(foundElement);
            ModificationUtil.DeleteChild(foundElement);
          }
        }
        else
        {
          // Any other child after the anchor gets param inserted before it.
          if (param == null) return null;
          foundElement = (TreeElement) ModificationUtil.AddChildBefore(foundElement, param);
          anchor = foundElement;
        }

        return (IParameterListNode) foundElement;
      }
    }

    // -------------------- ToString --------------------
    public override string ToString()
    {
      // Returns the interface name as a fixed string, not the declaration's name or source text.
      return "IExternalSubDeclaration";
    }
  }
}
