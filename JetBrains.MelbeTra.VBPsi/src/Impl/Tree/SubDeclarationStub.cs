/*
 * Models a Visual Basic Sub declaration as a composite syntax-tree node. GetChildRole tags each
 * child with a role number according to its element or token type, and the typed accessors fetch
 * children back through those roles. Each Set method edits the children in place: it walks them in
 * grammar order (attributes, modifiers, Sub keyword, name, type parameters, parameters,
 * Handles/Implements, line terminators, body, End Sub) up to its target slot. It returns null
 * without changes when a required piece is missing, and otherwise replaces, deletes or inserts the
 * target child. Every edit runs inside a write-lock cookie scope, and the two Accept overloads
 * route visitors to their Sub-declaration visit methods.
 */
using System;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  //SubDeclaration ::= AttributeList? ModifierList? 'Sub' Identifier TypeParameterList? ParameterList? (HandlesClause|ImplementsClause)? LineTerminator* Block LineTerminator* 'End Sub'
  internal class SubDeclarationStub : MethodDeclarationBase, ISubDeclarationNode, ISubDeclaration
  {
    /// <summary>
    /// Role numbers that GetChildRole hands out and that the FindChildByRole and FindChildrenByRole
    /// lookups below ask for. The value 0, returned for unmatched children, is not among them, so
    /// such children are never found through a named role.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    public const short MODIFIERS_LIST = 102;
    public const short SUB_KEYWORD = 103;
    public const short VB_NAME = 37;
    public const short VB_TYPE_PARAMETERS_LIST = 27;
    public const short VB_PARAMETERS_LIST = 33;
    public const short HANDLES_OR_IMPLEMENTS = 107;
    public const short LINE_TERMINATOR = 108;
    public const short VB_BODY = 38;
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Passes the SUB_DECLARATION element type to the base class, which fixes this node's type.
    /// Instances can only be created inside this assembly.
    /// </summary>
    internal SubDeclarationStub()
      : base(ElementType.SUB_DECLARATION)
    {
    }

    /// <summary>
    /// Double dispatch for declaration-level visitors: the ElementVisitor gets this node through
    /// its Sub-specific method rather than a generic method-declaration callback.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitSubDeclaration(this);
    }

    /// <summary>
    /// Same double dispatch for tree-node visitors. The visitor sees this object as a Sub
    /// declaration node rather than through its ISubDeclaration view.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitSubDeclarationNode(this);
    }

    #region Role names
    /// <summary>
    /// Both clause kinds share one role, so a Handles clause and an Implements clause are found by
    /// the same HandlesOrImplements lookup. The set is indexed by a child's type and yields whether
    /// that type is a member.
    /// </summary>
    static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.HANDLES_CLAUSE, ElementType.IMPLEMENTS_CLAUSE);
    /// <summary>
    /// Maps a child to its role by testing its type against each known kind in turn and returning
    /// the first match. For example, a PARAMETER_LIST child yields VB_PARAMETERS_LIST (33), and an
    /// IMPLEMENTS_CLAUSE child yields HANDLES_OR_IMPLEMENTS (107) through CHILD_ROLE_0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == TokenType.END_SUB) return VB_END_DECLARATION;
      if (CHILD_ROLE_0[child.type]) return HANDLES_OR_IMPLEMENTS;
      if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;
      if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      if (child.type == TokenType.SUB_KEYWORD) return SUB_KEYWORD;
      if (child.type == ElementType.BLOCK) return VB_BODY;
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      if (child.type == ElementType.TYPE_PARAMETER_LIST) return VB_TYPE_PARAMETERS_LIST;
      // Any child type not listed above gets role 0, so no accessor on this class returns it.
      return 0;
    }
    #endregion
    
    #region ISubDeclarationNode Members
    #region Children in CS file
    
    /// <summary>
    /// Each single-child accessor below resolves its node through the role that GetChildRole
    /// assigns to that child's type, then casts the result to the interface for that role. A child
    /// is reachable here only if its type is mapped in GetChildRole.
    /// </summary>
    public IAttributeListNode AttributeList {
      get { return (IAttributeListNode) FindChildByRole((short) VB_ATTRIBUTE_LIST); }
    }
    
    public IBlockNode Block {
      get { return (IBlockNode) FindChildByRole((short) VB_BODY); }
    }
    
    public ITokenNode EndSub {
      get { return (ITokenNode) FindChildByRole((short) VB_END_DECLARATION); }
    }
    
    public IHandlesOrImplementsClauseNode HandlesOrImplements {
      get { return (IHandlesOrImplementsClauseNode) FindChildByRole((short) HANDLES_OR_IMPLEMENTS); }
    }
    
    public IModifierListNode ModifierList {
      get { return (IModifierListNode) FindChildByRole((short) MODIFIERS_LIST); }
    }
    
    public IVBIdentifierNode Name {
      get { return (IVBIdentifierNode) FindChildByRole((short) VB_NAME); }
    }
    
    public IParameterListNode ParameterList {
      get { return (IParameterListNode) FindChildByRole((short) VB_PARAMETERS_LIST); }
    }
    
    public ITokenNode SubKeyword {
      get { return (ITokenNode) FindChildByRole((short) SUB_KEYWORD); }
    }
    
    public ITypeParameterListNode TypeParameterList {
      get { return (ITypeParameterListNode) FindChildByRole((short) VB_TYPE_PARAMETERS_LIST); }
    }
    
    /// <summary>
    /// Unlike the single-child accessors, this collects every child tagged LINE_TERMINATOR, since
    /// the grammar allows any number of them on either side of the body.
    /// EmptyArrays.EMPTY_ITokenNode is passed as the fallback array.
    /// </summary>
    public ITokenNode[] lineTerminator {
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }
    
    #endregion
    #region Children in CS code
    /// <summary>
    /// Looks up the parameter list child by role. When there is none, the shared empty array is
    /// returned unchanged. Otherwise the children of that list under the role named in the call are
    /// returned, cast to the declaration array type.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations {
      get { 
        CompositeElement result = this;
        IParameterDeclaration[] anEmptyArray = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement parent = (CompositeElement) result.FindChildByRole(VB_PARAMETERS_LIST);
        if (parent != null)
          anEmptyArray = (IParameterDeclaration[]) parent.FindChildrenByRole(MODIFIERS_LIST, anEmptyArray);
        return anEmptyArray;
      }
    }

    /// <summary>
    /// Same shape as ParameterDeclarations, but rooted at the type parameter list child. With no
    /// type parameter list present, the shared empty array comes back.
    /// </summary>
    public ITypeParameterDeclaration[] TypeParameterDeclarations {
      get { 
        CompositeElement result = this;
        ITypeParameterDeclaration[] anEmptyArray = EmptyArrays.EMPTY_ITypeParameterDeclaration;
        CompositeElement parent = (CompositeElement) result.FindChildByRole(VB_TYPE_PARAMETERS_LIST);
        if (parent != null)
          anEmptyArray = (ITypeParameterDeclaration[]) parent.FindChildrenByRole(SUB_KEYWORD, anEmptyArray);
        return anEmptyArray;
      }
    }

    #endregion
    /// <summary>
    /// Sets, replaces or removes the attribute list, which is the first slot of the grammar, so no
    /// earlier children are walked. If no child follows, a non-null param is appended. If the first
    /// child is an attribute list, it is deleted on null or replaced otherwise. If the first child
    /// is something else, the param is inserted before it, or null is returned when removing. For
    /// example, passing a list to "Sub Foo()" finds the Sub keyword first and inserts the list
    /// before it.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      // The using statement disposes the cookie when the block exits, including on an exception.
      // The lock request depends on whether this node reports itself as physical.
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      // The anchor is still null here, so this lookup asks for the child at the start of the node.
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      // Returns the node now in the slot (the replacement returned by ReplaceChild, or the
      // inserted node), the deleted node when param was null and a list existed, or null when
      // nothing was there to remove.
      return (IAttributeListNode) oldChild;
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the body Block. It first steps over every child that grammatically
    /// precedes the body, moving the anchor firstChild onto each. Any required piece that is
    /// missing or out of place (Sub keyword, name) ends the call with null before anything is
    /// changed. After the body slot is handled, the trailing line terminators and the End Sub token
    /// are walked too. With a null param, these are deleted along with the body.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      // Optional child: when the next child is an attribute list, the anchor moves onto it.
      // Otherwise the anchor stays put, and the following test looks at the same child.
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.MODIFIER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      // The Sub keyword is required. An absent child or a child of any other type stops the edit
      // with null, leaving the tree as it was.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == TokenType.SUB_KEYWORD)
        firstChild = nextFilteredChild;
      else 
        return null;
      // The identifier must follow the Sub keyword directly (after filtering). Its absence also
      // returns null with no change.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == ElementType.V_B_IDENTIFIER)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.PARAMETER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.PARAMETER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      // An optional Handles or Implements clause. Either type moves the anchor onto the clause.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && (nextFilteredChild.type == ElementType.HANDLES_CLAUSE ||
        nextFilteredChild.type == ElementType.IMPLEMENTS_CLAUSE)) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.HANDLES_CLAUSE ||
          nextFilteredChild.type == ElementType.IMPLEMENTS_CLAUSE)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      // This test reads the child left over from the clause step rather than a fresh lookup. When
      // a clause was present, that child is the clause itself, so this loop is skipped and the
      // fresh lookup that follows takes over the terminators. Inside the loop, a null param
      // deletes each terminator and moves the anchor past it, while a non-null param moves the
      // anchor onto it. If children run out, an empty error element is appended after the anchor.
      if (nextFilteredChild != null && nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
        do {
          nextFilteredChild = GetNextFilteredChild(firstChild);
          if (nextFilteredChild == null) { oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(
        this, 
        firstChild, 
        TreeElementFactory.CreateErrorElement(string.Empty)); ;  } else if (nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
          if (param == null) {
            firstChild = GetNextFilteredChild(nextFilteredChild);
            ModificationUtil.DeleteChild(nextFilteredChild);
          }
          else
            firstChild = nextFilteredChild;
        } else 
          return null;
      } while (nextFilteredChild != null && nextFilteredChild.type == TokenType.LINE_TERMINATOR);
      }
      // Runs the same terminator walk from a fresh lookup after the anchor. This covers the case
      // where a Handles or Implements clause sits before the line terminators.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == TokenType.LINE_TERMINATOR &&
        nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
        do {
          nextFilteredChild = GetNextFilteredChild(firstChild);
          if (nextFilteredChild == null) { oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(
        this, 
        firstChild, 
        TreeElementFactory.CreateErrorElement(string.Empty)); ;  } else if (nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
          if (param == null) {
            firstChild = GetNextFilteredChild(nextFilteredChild);
            ModificationUtil.DeleteChild(nextFilteredChild);
          }
          else
            firstChild = nextFilteredChild;
        } else 
          return null;
      } while (nextFilteredChild != null && nextFilteredChild.type == TokenType.LINE_TERMINATOR);
      }
      
      // The body slot uses the same three-way rule as SetAttributeList. For example, a null param
      // with an existing Block deletes it and returns the deleted node. A new Block with some
      // other child in the slot is inserted before that child and returned.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.BLOCK) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      // Walks the line terminators after the body with the same delete-or-step rule. Here a child
      // of another type returns the body node instead of null, so the body edit already made is
      // reported.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == TokenType.LINE_TERMINATOR &&
        nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
        do {
          nextFilteredChild = GetNextFilteredChild(firstChild);
          if (nextFilteredChild == null) { oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(
        this, 
        firstChild, 
        TreeElementFactory.CreateErrorElement(string.Empty)); ;  } else if (nextFilteredChild.type == TokenType.LINE_TERMINATOR) {
          if (param == null) {
            firstChild = GetNextFilteredChild(nextFilteredChild);
            ModificationUtil.DeleteChild(nextFilteredChild);
          }
          else
            firstChild = nextFilteredChild;
        } else 
          return (IBlockNode) oldChild;
      } while (nextFilteredChild.type == TokenType.LINE_TERMINATOR);
      }
      // The closing 'End Sub' token is checked last. A missing token gets an empty error element
      // appended after the anchor. With a null param the token is deleted together with the body.
      // Either way the result is the body node set earlier.
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) { firstChild = (TreeElement)ModificationUtil.AddChildAfter(
        this, 
        firstChild, 
        TreeElementFactory.CreateErrorElement(string.Empty)); ;  } else if (nextFilteredChild.type == TokenType.END_SUB) {
        if (param == null) {
          firstChild = GetNextFilteredChild(nextFilteredChild);
          ModificationUtil.DeleteChild(nextFilteredChild);
        }
        else
          firstChild = nextFilteredChild;
      } else 
        return (IBlockNode) oldChild;
      return (IBlockNode) oldChild;
      }
    }
    
    /// <summary>
    /// Walks attributes, modifiers, the required Sub keyword and name, then the optional type
    /// parameter and parameter lists, to reach the clause slot. Either clause type counts as the
    /// occupant. For example, passing an Implements clause to a Sub that has a Handles clause
    /// replaces the Handles clause in one call. Passing null deletes whichever clause is there and
    /// returns it.
    /// </summary>
    public virtual IHandlesOrImplementsClauseNode SetHandlesOrImplements(IHandlesOrImplementsClauseNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.MODIFIER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == TokenType.SUB_KEYWORD)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == ElementType.V_B_IDENTIFIER)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.PARAMETER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.PARAMETER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.HANDLES_CLAUSE ||
        nextFilteredChild.type == ElementType.IMPLEMENTS_CLAUSE) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      return (IHandlesOrImplementsClauseNode) oldChild;
      }
    }
    
    /// <summary>
    /// The modifier slot follows only the optional attribute list, so that is the only child
    /// skipped. For example, on "Sub Foo()" a new list is inserted before the Sub keyword. On
    /// "Public Sub Foo()" a null param deletes "Public" and returns that deleted list.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      return (IModifierListNode) oldChild;
      }
    }
    
    /// <summary>
    /// Reaches the name slot by stepping over the optional attribute and modifier lists and the
    /// required Sub keyword. If the keyword is missing, null is returned with no change. For "Sub
    /// Foo()", a new identifier replaces Foo. If the name were absent and a parameter list came
    /// next, the identifier would be inserted before that list.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.MODIFIER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == TokenType.SUB_KEYWORD)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.V_B_IDENTIFIER) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      return (IVBIdentifierNode) oldChild;
      }
    }
    
    /// <summary>
    /// Walks the prefix through the name, plus an optional type parameter list, to find the
    /// parameter list slot. A null param removes an existing list and returns it. When the slot
    /// holds another child, such as a Handles clause, a new list is inserted before that child.
    /// </summary>
    public virtual IParameterListNode SetParameterList(IParameterListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.MODIFIER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == TokenType.SUB_KEYWORD)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == ElementType.V_B_IDENTIFIER)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.PARAMETER_LIST) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      return (IParameterListNode) oldChild;
      }
    }
    
    /// <summary>
    /// The type parameter list slot comes directly after the name, so the walk stops there. A new
    /// list is inserted before the parameter list when that is the next child, and appended after
    /// the name when nothing follows.
    /// </summary>
    public virtual ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement firstChild = null;
      TreeElement nextFilteredChild = GetNextFilteredChild(null);
                
      TreeElement oldChild = null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.ATTRIBUTE_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.ATTRIBUTE_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild != null && nextFilteredChild.type == ElementType.MODIFIER_LIST) {
        nextFilteredChild = GetNextFilteredChild(firstChild);
        if (nextFilteredChild == null) return null;
        if (nextFilteredChild.type == ElementType.MODIFIER_LIST)
          firstChild = nextFilteredChild;
        else 
          return null;
        }
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == TokenType.SUB_KEYWORD)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) return null;
      if (nextFilteredChild.type == ElementType.V_B_IDENTIFIER)
        firstChild = nextFilteredChild;
      else 
        return null;
      nextFilteredChild = GetNextFilteredChild(firstChild);
      if (nextFilteredChild == null) {
        
      if (param == null) return null;
      oldChild = firstChild = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
      }
      else if (nextFilteredChild.type == ElementType.TYPE_PARAMETER_LIST) {
        oldChild = nextFilteredChild;
              
        if (param == null) {
          firstChild = GetNextFilteredChild(oldChild);
          ModificationUtil.DeleteChild(oldChild);
        }
        else
          firstChild = oldChild = (TreeElement)ModificationUtil.ReplaceChild(oldChild, param);
      } 
      else {
        
      if (param == null) return null;
      oldChild = (TreeElement)ModificationUtil.AddChildBefore(nextFilteredChild, param);
      firstChild = nextFilteredChild;
      }
      return (ITypeParameterListNode) oldChild;
      }
    }
    
    #region Methods for "multiple" role child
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

    #endregion
    #endregion
    
    #region Various overrides
    /// <summary>
    /// Returns a fixed label naming the interface rather than any of the declaration's text, so
    /// every instance prints the same way.
    /// </summary>
    public override string ToString()
    {
      return "ISubDeclaration";
    }
    #endregion
   }
}
