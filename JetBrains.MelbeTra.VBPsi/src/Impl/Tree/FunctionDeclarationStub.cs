/*
 * Models a Visual Basic Function declaration as a syntax-tree node whose children come in a fixed
 * order: optional attributes and modifiers, the Function keyword, the name, optional type
 * parameters and parameters, an optional As clause with return attributes and a type, an optional
 * Handles or Implements clause, line terminators, the body and End Function. GetChildRole maps
 * each child to one of the role constants, first by node type alone and then by walking the
 * children in that order. The typed getters fetch children by those roles. Each Set method walks
 * the same order under a write lock to find its slot, then inserts, replaces or deletes the child
 * there.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// The class adds no fields of its own beyond static tables, so every property is recomputed from
  /// the current children on each call and always reflects the latest edits.
  /// </summary>
  internal class FunctionDeclarationStub : MethodDeclarationBase, IFunctionDeclarationNode, IFunctionDeclaration
  {
    /// <summary>
    /// Role identifiers that GetChildRole returns and the getters pass to FindChildByRole; 0 is
    /// returned for a child with no known role, so none of these may be 0. VB_ATTRIBUTE_LIST and
    /// VB_RETURN_ATTRIBUTE_LIST share one node type and differ only by position.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    public const short MODIFIERS_LIST = 102;
    public const short FUNCTION_KEYWORD = 103;
    public const short VB_NAME = 37;
    public const short VB_TYPE_PARAMETERS_LIST = 27;
    public const short VB_PARAMETERS_LIST = 33;
    public const short AS_KEYWORD = 107;
    public const short VB_RETURN_ATTRIBUTE_LIST = 32;
    public const short VB_TYPE_USAGE = 30;
    public const short HANDLES_OR_IMPLEMENTS = 110;
    public const short LINE_TERMINATOR = 111;
    public const short VB_BODY = 38;
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Handles and Implements clauses share one slot and one role, so this set lets a single
    /// membership test map either node type to HANDLES_OR_IMPLEMENTS.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.HANDLES_CLAUSE, ElementType.IMPLEMENTS_CLAUSE);
    /// <summary>
    /// A return type may be a predefined or a user type usage; both map to VB_TYPE_USAGE through
    /// this set.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_1 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);
    
    /// <summary>
    /// Tags the node with the FUNCTION_DECLARATION element type; children are attached later by the
    /// tree's builders, not here.
    /// </summary>
    internal FunctionDeclarationStub() : base(ElementType.FUNCTION_DECLARATION)
    {
    }

    /// <summary>
    /// Double dispatch: the element visitor receives the node through its Function-specific
    /// callback rather than a generic one.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitFunctionDeclaration(this);
    }

    /// <summary>
    /// Same dispatch as the element visitor, but through the tree-node visitor's callback, which
    /// receives the node interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitFunctionDeclarationNode(this);
    }

    /// <summary>
    /// Returns the role of a direct child, or 0 when the child is not a child of this node or
    /// stands somewhere the Function grammar does not allow. Types that occur in only one slot are
    /// resolved at once. An attribute list can sit either before Function or after As, so it is
    /// only resolved by the positional walk that follows.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Fast path: every node type tested here has exactly one possible slot, so its type alone
      // fixes the role and no walk over siblings is needed.
      if (child.GetNodeType() == TokenType.END_FUNCTION) return VB_END_DECLARATION;
      if (child.GetNodeType() == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (CHILD_ROLE_0[child.GetNodeType()]) return HANDLES_OR_IMPLEMENTS;
      if (child.GetNodeType() == TokenType.AS_KEYWORD) return AS_KEYWORD;
      if (child.GetNodeType() == TokenType.FUNCTION_KEYWORD) return FUNCTION_KEYWORD;
      if (child.GetNodeType() == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;
      if (CHILD_ROLE_1[child.GetNodeType()]) return VB_TYPE_USAGE;
      if (child.GetNodeType() == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      if (child.GetNodeType() == ElementType.BLOCK) return VB_BODY;
      if (child.GetNodeType() == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      if (child.GetNodeType() == ElementType.TYPE_PARAMETER_LIST) return VB_TYPE_PARAMETERS_LIST;
      // Positional walk: curChild steps through the filtered children in grammar order. Each
      // optional slot is skipped when its type does not match, and each required slot returns 0
      // when missing. Example for "<A> Function F() As <R> Integer": the walk passes <A>,
      // Function, F and the parameter list, then As, and reaches <R>, which gets
      // VB_RETURN_ATTRIBUTE_LIST.
      TreeElement curChild = GetNextFilteredChild(null);
      if (curChild == null) return 0;
      // A child from another parent never matches any sibling, so it gets 0 here instead of being
      // walked against this node's children.
      if (child.parent != this) return 0;
      // Leading attribute list: the only attribute list that can precede the Function keyword, so
      // a match here is VB_ATTRIBUTE_LIST.
      if (curChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
      {
        if (curChild == child) return VB_ATTRIBUTE_LIST;
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null) return 0;
      }
      if (curChild.GetNodeType() == ElementType.MODIFIER_LIST)
      {
        if (curChild == child) return MODIFIERS_LIST;
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null) return 0;
      }
      // The Function keyword is mandatory: if the walk finds anything else at this point, the
      // children do not follow the expected shape and no role is given.
      if (curChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
      {
        if (curChild == child) return FUNCTION_KEYWORD;
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null) return 0;
      } else
        return 0;
      // The name must follow Function directly; any other node type here also ends the walk with
      // 0.
      if (curChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
      {
        if (curChild == child) return VB_NAME;
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null) return 0;
      } else
        return 0;
      // Optional type-parameter list; if absent, curChild is left unchanged and the next slot is
      // tested against the same child.
      if (curChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
      {
        if (curChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          if (curChild == child) return VB_TYPE_PARAMETERS_LIST;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
      }
      // Optional parameter list, tested the same way as the type-parameter list.
      if (curChild.GetNodeType() == ElementType.PARAMETER_LIST)
      {
        if (curChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          if (curChild == child) return VB_PARAMETERS_LIST;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
      }
      // The As clause is optional as a whole. Once As is present, its return type is required,
      // while the attribute list between them stays optional.
      if (curChild.GetNodeType() == TokenType.AS_KEYWORD)
      {
        if (curChild.GetNodeType() == TokenType.AS_KEYWORD)
        {
          if (curChild == child) return AS_KEYWORD;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
        // An attribute list found after As gets VB_RETURN_ATTRIBUTE_LIST, not VB_ATTRIBUTE_LIST;
        // this position is the only thing that tells the two roles apart.
        if (curChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          if (curChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
          {
            if (curChild == child) return VB_RETURN_ATTRIBUTE_LIST;
            curChild = GetNextFilteredChild(curChild);
            if (curChild == null) return 0;
          } else
            return 0;
        }
        // Either type-usage kind is accepted, matching CHILD_ROLE_1. A missing type after As
        // returns 0.
        if (curChild.GetNodeType() == ElementType.PREDEFINED_TYPE_USAGE || curChild.GetNodeType() == ElementType.USER_TYPE_USAGE)
        {
          if (curChild == child) return VB_TYPE_USAGE;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
      }
      // Optional Handles or Implements clause; only one clause is walked before the line
      // terminators.
      if (curChild.GetNodeType() == ElementType.HANDLES_CLAUSE || curChild.GetNodeType() == ElementType.IMPLEMENTS_CLAUSE)
      {
        if (curChild.GetNodeType() == ElementType.HANDLES_CLAUSE || curChild.GetNodeType() == ElementType.IMPLEMENTS_CLAUSE)
        {
          if (curChild == child) return HANDLES_OR_IMPLEMENTS;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
      }
      // The body section is only walked when a line terminator follows the header. Without one,
      // the block and End Function get no role from the walk, and the method reaches the final
      // return 0.
      if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
      {
        if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
        {
          // Consumes a run of consecutive line terminators; every one of them gets the same
          // LINE_TERMINATOR role.
          do
          {
            if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
            {
              if (curChild == child) return LINE_TERMINATOR;
              curChild = GetNextFilteredChild(curChild);
              if (curChild == null) return 0;
            } else
              return 0;
          } while (curChild.GetNodeType() == TokenType.LINE_TERMINATOR);
        }
        // Body section: after the terminator run, a block is required before End Function, and
        // more terminators may follow the block.
        if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR || curChild.GetNodeType() == ElementType.BLOCK)
        {
          if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR && curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
          {
            do
            {
              if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
              {
                if (curChild == child) return LINE_TERMINATOR;
                curChild = GetNextFilteredChild(curChild);
                if (curChild == null) return 0;
              } else
                return 0;
            } while (curChild.GetNodeType() == TokenType.LINE_TERMINATOR);
          }
          // The block is required in this section; any other node type where it should stand
          // yields 0.
          if (curChild.GetNodeType() == ElementType.BLOCK)
          {
            if (curChild == child) return VB_BODY;
            curChild = GetNextFilteredChild(curChild);
            if (curChild == null) return 0;
          } else
            return 0;
          // Terminators between the block and End Function also receive LINE_TERMINATOR.
          if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR && curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
          {
            do
            {
              if (curChild.GetNodeType() == TokenType.LINE_TERMINATOR)
              {
                if (curChild == child) return LINE_TERMINATOR;
                curChild = GetNextFilteredChild(curChild);
                if (curChild == null) return 0;
              } else
                return 0;
            } while (curChild.GetNodeType() == TokenType.LINE_TERMINATOR);
          }
        }
        // End Function closes the walk; anything after it, or a child not met along the way, falls
        // through to 0.
        if (curChild.GetNodeType() == TokenType.END_FUNCTION)
        {
          if (curChild == child) return VB_END_DECLARATION;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null) return 0;
        } else
          return 0;
      }
      // Reached when the child was not at any slot the walk passed, including nodes after End
      // Function.
      return 0;
    }



    /// <summary>
    /// Each getter looks up the child for one role constant and casts it to the interface of that
    /// slot. Because the walk gives a role only to children in expected positions, a child in an
    /// unexpected place is not returned by its getter.
    /// </summary>
    public ITokenNode AsKeyword
    {
      get { return (ITokenNode) FindChildByRole(AS_KEYWORD); }
    }

    
    /// <summary>
    /// Returns only the attribute list before the Function keyword; attributes after As are exposed
    /// by ReturnAttributeList.
    /// </summary>
    public IAttributeListNode AttributeList
    {
      get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); }
    }

    
    public IBlockNode Block
    {
      get { return (IBlockNode) FindChildByRole(VB_BODY); }
    }

    
    /// <summary>
    /// The End Function token, found through VB_END_DECLARATION.
    /// </summary>
    public ITokenNode EndFunction
    {
      get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); }
    }

    
    public ITokenNode FunctionKeyword
    {
      get { return (ITokenNode) FindChildByRole(FUNCTION_KEYWORD); }
    }

    
    /// <summary>
    /// Returns whichever of the Handles or Implements clauses is present, typed through their
    /// shared node interface.
    /// </summary>
    public IHandlesOrImplementsClauseNode HandlesOrImplements
    {
      get { return (IHandlesOrImplementsClauseNode) FindChildByRole(HANDLES_OR_IMPLEMENTS); }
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

    
    /// <summary>
    /// The attribute list between As and the return type, found through VB_RETURN_ATTRIBUTE_LIST.
    /// </summary>
    public IAttributeListNode ReturnAttributeList
    {
      get { return (IAttributeListNode) FindChildByRole(VB_RETURN_ATTRIBUTE_LIST); }
    }

    
    /// <summary>
    /// Covers both predefined and user type usages, since both carry VB_TYPE_USAGE.
    /// </summary>
    public ITypeUsageNode ReturnType
    {
      get { return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE); }
    }

    
    public ITypeParameterListNode TypeParameterList
    {
      get { return (ITypeParameterListNode) FindChildByRole(VB_TYPE_PARAMETERS_LIST); }
    }
	
    /// <summary>
    /// Collects every line-terminator child, from the header and around the body alike; the empty
    /// array is passed as the fallback result.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }
	

    /// <summary>
    /// Starts from the shared empty array, so a function with no parameter-list child yields an
    /// empty array rather than null. Otherwise the result comes from a role lookup over the
    /// parameter list's own children.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations
    {
      get
      {
        CompositeElement container = this;
        IParameterDeclaration[] result = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement container_0 = (CompositeElement) container.FindChildByRole(VB_PARAMETERS_LIST);
        if (container_0 != null)
          result =
            (IParameterDeclaration[]) container_0.FindChildrenByRole(MODIFIERS_LIST, result);
        return result;
      }
    }
    /// <summary>
    /// Like ParameterDeclarations, this yields the empty array when no type-parameter list is
    /// present; otherwise it looks up children of that list by role.
    /// </summary>
    public ITypeParameterDeclaration[] TypeParameterDeclarations
    {
      get
      {
        CompositeElement container = this;
        ITypeParameterDeclaration[] result = EmptyArrays.EMPTY_ITypeParameterDeclaration;
        CompositeElement container_0 = (CompositeElement) container.FindChildByRole(VB_TYPE_PARAMETERS_LIST);
        if (container_0 != null)
          result =
            (ITypeParameterDeclaration[]) container_0.FindChildrenByRole(FUNCTION_KEYWORD, result);
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the leading attribute list. That slot is the first one, so no walk
    /// is needed and the first filtered child decides the case. It returns the node now in the
    /// tree, or null when the list is removed or nothing is added.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param) {
      // All edits and early returns happen inside the using block, so the write lock is released
      // on every exit path.
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IAttributeListNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        // No children at all: a null argument leaves nothing to do; otherwise the list becomes the
        // first child.
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          // An existing attribute list is replaced by the argument, or deleted when the argument
          // is null; result stays null in the delete case.
          if (param != null)
            result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            // The next sibling is read before the delete, because afterwards firstChild is
            // detached and can no longer lead to it.
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          // Some other child (modifiers or the Function keyword) comes first, so the new list is
          // inserted in front of it. A null argument leaves the tree unchanged.
          if (param == null)
            return null;
          result = (IAttributeListNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the body block. It walks the whole header in grammar order, moving
    /// anchor past each child it accepts. If a required child (Function, the name, or the type
    /// after As) is missing or out of place, it returns null and changes nothing.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IBlockNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        // Optional leading attribute list: anchor moves past it only when present, so later steps
        // always search from the last accepted child.
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        // The Function keyword is required; without it the node is not in a shape this setter can
        // edit, so it returns without changes.
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        // Skips an As clause if present, including its optional return attribute list and its
        // required type usage.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == TokenType.AS_KEYWORD)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == TokenType.AS_KEYWORD)
            anchor = firstChild;
          else
            return result;
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
              return result;
            if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
              anchor = firstChild;
            else
              return result;
          }
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.USER_TYPE_USAGE || firstChild.GetNodeType() == ElementType.PREDEFINED_TYPE_USAGE)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && (firstChild.GetNodeType() == ElementType.HANDLES_CLAUSE || firstChild.GetNodeType() == ElementType.IMPLEMENTS_CLAUSE))
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.HANDLES_CLAUSE || firstChild.GetNodeType() == ElementType.IMPLEMENTS_CLAUSE)
            anchor = firstChild;
          else
            return result;
        }
        // Walks the header's line terminators. With a non-null argument they are kept and anchor
        // moves past them; with a null argument each one is deleted. A node that is neither ends
        // the method without inserting the block.
        if (firstChild != null && firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
        {
          do
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
              result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
            else if (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
            {
              if (param != null)
                anchor = firstChild;
              else
              {
                anchor = GetNextFilteredChild(firstChild);
                ModificationUtil.DeleteChild(firstChild);
              }
            } else
              return result;
          } while (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR);
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == TokenType.LINE_TERMINATOR && firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
        {
          do
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
              result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
            else if (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
            {
              if (param != null)
                anchor = firstChild;
              else
              {
                anchor = GetNextFilteredChild(firstChild);
                ModificationUtil.DeleteChild(firstChild);
              }
            } else
              return result;
          } while (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR);
        }
        // The block slot follows the same scheme as the other setters: append after anchor at the
        // end of the children, replace or delete an existing block, or insert before whatever
        // stands in its place.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.BLOCK)
        {
          if (param != null)
            result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IBlockNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        // Terminators after the block are kept or deleted by the same rule as those before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == TokenType.LINE_TERMINATOR && firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
        {
          do
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
              result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
            else if (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR)
            {
              if (param != null)
                anchor = firstChild;
              else
              {
                anchor = GetNextFilteredChild(firstChild);
                ModificationUtil.DeleteChild(firstChild);
              }
            } else
              return result;
          } while (firstChild.GetNodeType() == TokenType.LINE_TERMINATOR);
        }
        // End Function is kept when a block is set and deleted when the argument is null, so
        // removing the body also removes its closing token.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          result = (IBlockNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
        else if (firstChild.GetNodeType() == TokenType.END_FUNCTION)
        {
          if (param != null)
            anchor = firstChild;
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
          return result;

        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the Handles or Implements clause. It walks past the attributes,
    /// modifiers, Function, the name, type parameters, parameters and any As clause. A missing
    /// Function keyword or name returns null without changes.
    /// </summary>
    public virtual IHandlesOrImplementsClauseNode SetHandlesOrImplements(IHandlesOrImplementsClauseNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IHandlesOrImplementsClauseNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        // When As is present, its type usage is required, so a header with As but no type stops
        // here and leaves the tree as it is.
        if (firstChild != null && firstChild.GetNodeType() == TokenType.AS_KEYWORD)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == TokenType.AS_KEYWORD)
            anchor = firstChild;
          else
            return result;
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
              return result;
            if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
              anchor = firstChild;
            else
              return result;
          }
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.USER_TYPE_USAGE || firstChild.GetNodeType() == ElementType.PREDEFINED_TYPE_USAGE)
            anchor = firstChild;
          else
            return result;
        }
        // The clause slot: either clause kind is replaced or deleted. If some other child stands
        // here, such as a line terminator, the new clause is inserted before it. Example: for
        // "Function F() As Integer" followed by a terminator, the clause goes between Integer and
        // the terminator.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IHandlesOrImplementsClauseNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.HANDLES_CLAUSE || firstChild.GetNodeType() == ElementType.IMPLEMENTS_CLAUSE)
        {
          if (param != null)
            result = (IHandlesOrImplementsClauseNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IHandlesOrImplementsClauseNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the modifier list. Only an optional attribute list can come before
    /// it, so the walk is one step long.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IModifierListNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        // If no child follows the attribute list, the modifier list is appended there. If the next
        // child is the Function keyword, the list is inserted before it, which keeps modifiers
        // ahead of Function.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IModifierListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          if (param != null)
            result = (IModifierListNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IModifierListNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the name. It walks past the optional attributes and modifiers and
    /// requires the Function keyword; without that keyword it returns null and edits nothing.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IVBIdentifierNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        // The name slot directly follows Function. An identifier there is replaced or deleted;
        // anything else gets the new name inserted before it, and a null argument then changes
        // nothing.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IVBIdentifierNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
        {
          if (param != null)
            result = (IVBIdentifierNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IVBIdentifierNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the parameter list. It walks past attributes, modifiers, the
    /// required Function keyword and name, and an optional type-parameter list.
    /// </summary>
    public virtual IParameterListNode SetParameterList(IParameterListNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IParameterListNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        // Example: for "Function F As Integer", anchor ends on F, the next child is As rather than
        // a parameter list, so the new list is inserted before As.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IParameterListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          if (param != null)
            result = (IParameterListNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IParameterListNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the attribute list between As and the return type. The header up
    /// to the parameter list is walked exactly as in SetParameterList.
    /// </summary>
    public virtual IAttributeListNode SetReturnAttributeList(IAttributeListNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        IAttributeListNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        // The As keyword must come next. If some other child stands there, the method returns null
        // and leaves the tree unchanged.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
        else if (firstChild.GetNodeType() == TokenType.AS_KEYWORD)
        {
          if (param != null)
            anchor = firstChild;
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
          return result;
        // The attribute slot after As: an existing list is replaced or deleted, and otherwise the
        // argument is inserted before the type usage that follows.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          if (param != null)
            result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (IAttributeListNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          result = (IAttributeListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
        else if (firstChild.GetNodeType() == ElementType.USER_TYPE_USAGE || firstChild.GetNodeType() == ElementType.PREDEFINED_TYPE_USAGE)
        {
          if (param != null)
            anchor = firstChild;
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
          return result;

        return result;
      }
    }
    /// <summary>
    /// Sets, replaces or removes the return type. With a non-null argument, the As keyword and any
    /// return attributes are kept and only the type usage changes. With a null argument, As, the
    /// return attributes and the type usage are all deleted, which removes the whole As clause.
    /// </summary>
    public virtual ITypeUsageNode SetReturnType(ITypeUsageNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        ITypeUsageNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.PARAMETER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        // As must follow the parameter list (or the name); a different child here makes the method
        // return null without edits.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          result = (ITypeUsageNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
        else if (firstChild.GetNodeType() == TokenType.AS_KEYWORD)
        {
          if (param != null)
            anchor = firstChild;
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
          return result;
        // The optional return attribute list is kept when a type is being set and deleted when the
        // As clause is being removed.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            result = (ITypeUsageNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty)));
          else if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
          {
            if (param != null)
              anchor = firstChild;
            else
            {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          } else
            return result;
        }
        // The type slot accepts either type-usage kind for replacement or deletion; a different
        // child here gets the new type inserted before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (ITypeUsageNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.USER_TYPE_USAGE || firstChild.GetNodeType() == ElementType.PREDEFINED_TYPE_USAGE)
        {
          if (param != null)
            result = (ITypeUsageNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (ITypeUsageNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }

    /// <summary>
    /// Sets, replaces or removes the type-parameter list, which must sit directly after the name.
    /// Example: for "Function F()" the child after F is the parameter list, so the new list is
    /// inserted before it, giving "Function F(Of T)()".
    /// </summary>
    public virtual ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param) {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        ITypeParameterListNode result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.ATTRIBUTE_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return result;
          if (firstChild.GetNodeType() == ElementType.MODIFIER_LIST)
            anchor = firstChild;
          else
            return result;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == TokenType.FUNCTION_KEYWORD)
          anchor = firstChild;
        else
          return result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return result;
        if (firstChild.GetNodeType() == ElementType.V_B_IDENTIFIER)
          anchor = firstChild;
        else
          return result;
        // Appends after the name when nothing follows it, replaces or deletes an existing
        // type-parameter list, or inserts before the next child.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          result = (ITypeParameterListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
        } else if (firstChild.GetNodeType() == ElementType.TYPE_PARAMETER_LIST)
        {
          if (param != null)
            result = (ITypeParameterListNode) (anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param));
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else
        {
          if (param == null)
            return null;
          result = (ITypeParameterListNode) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return result;
      }
    }
    public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddParameterDeclarationBefore");
    }
    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddTypeParameterDeclarationBefore");
    }
    public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddParameterDeclarationAfter");
    }
    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor)
    {
      throw new NotImplementedException("AddTypeParameterDeclarationAfter");
    }
    public virtual void RemoveParameterDeclaration(IParameterDeclaration param)
    {
      throw new NotImplementedException("RemoveParameterDeclaration");
    }
    public virtual void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param)
    {
      throw new NotImplementedException("RemoveTypeParameterDeclaration");
    }
    /// <summary>
    /// Returns a fixed label rather than the declaration's text, so every Function node prints the
    /// same.
    /// </summary>
    public override string ToString()
    {
      return "IFunctionDeclaration";
    }
  }
}
