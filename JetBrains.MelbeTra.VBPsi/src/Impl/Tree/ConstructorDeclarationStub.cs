/*
 * Represents a VB constructor declaration as a composite tree node. GetChildRole maps each child's
 * token or element type to a short role constant, and the typed accessors find children by those
 * same constants, so the two must stay in step. The Set methods edit the children under a write
 * lock. Each walks the expected child order (attribute list, modifier list, Sub, New, parameter
 * list, line terminators, block, line terminators) from the first child. When Sub or New is not
 * where expected, a method returns null before touching the tree. Otherwise it replaces, inserts
 * or deletes its target at the point reached. The Accept overloads dispatch to the
 * constructor-specific visit methods.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Abstract base that holds the role mapping, the accessors and the edit methods. The derived
  /// ConstructorDeclaration adds the fixed name and the name range.
  /// </summary>
  internal abstract class ConstructorDeclarationStub :
                           VBCachedDeclarationBase, IConstructorDeclarationNode, IConstructorDeclaration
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


    #region Auxiliary role constants
      /// <summary>
      /// Role numbers assigned by GetChildRole and looked up by the accessors through
      /// FindChildByRole. They must stay distinct from each other and from 0, which GetChildRole
      /// returns for unlisted children. For example, a NEW_KEYWORD token gets role 37 (VB_NAME),
      /// which is what NewKeyword and the derived name range read.
      /// </summary>
      public const short VB_ATTRIBUTE_LIST = 31;
      public const short MODIFIERS_LIST = 102;
      public const short SUB_KEYWORD = 103;
      public const short VB_NAME = 37;
      public const short VB_PARAMETERS_LIST = 33;
      public const short LINE_TERMINATOR = 106;
      public const short VB_BODY = 38;
      public const short VB_END_DECLARATION = 40;
    #endregion

    #region Constructor
      /// <summary>
      /// Every instance is created with the CONSTRUCTOR_DECLARATION element type, so the node's
      /// type does not depend on its children.
      /// </summary>
      public ConstructorDeclarationStub() : 
                                   base(ElementType.CONSTRUCTOR_DECLARATION)
      {}
    #endregion

    #region Tree node management
      /// <summary>
      /// Double dispatch for element visitors: the visitor's constructor-specific method receives
      /// this node.
      /// </summary>
      public override void Accept(ElementVisitor visitor)
      {
        visitor.VisitConstructorDeclaration(this);
      }

      /// <summary>
      /// The same dispatch for tree-node visitors, which receive the node through its node
      /// interface.
      /// </summary>
      public override void
                   Accept(TreeNodeVisitor visitor)
      {
        visitor.VisitConstructorDeclarationNode(this);
      }

      /// <summary>
      /// Compares the child's type with each known kind in turn and returns the role of the first
      /// match. The kinds tested are all different, so the order does not change the result. Any
      /// other child gets 0 and cannot be reached through the role accessors.
      /// </summary>
      public override short
                   GetChildRole(TreeElement child)
      {
        // The New keyword takes the name role, so name lookups for a constructor land on this
        // token.
        if (child.type == TokenType.NEW_KEYWORD) return VB_NAME;

        if (child.type == TokenType.END_SUB) return VB_END_DECLARATION;
          
        if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST;

        if (child.type == ElementType.PARAMETER_LIST) return VB_PARAMETERS_LIST;

        if (child.type == TokenType.SUB_KEYWORD) return SUB_KEYWORD;

        if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;

        if (child.type == ElementType.BLOCK) return VB_BODY;

        // Several children can carry this role at once, which is why lineTerminator returns an
        // array.
        if (child.type == TokenType.LINE_TERMINATOR)
            return LINE_TERMINATOR;

        return 0;
      }
    #endregion

    #region Public accessors for roles

      /// <summary>
      /// Each accessor casts the child found in its role straight to the node interface and is null
      /// when no child has that role. The cast depends on GetChildRole giving each role only to
      /// children of the matching type.
      /// </summary>
      [CanBeNull]
      public IAttributeListNode AttributeList
      {
        get
        {
          return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST);
        }
      }

      [CanBeNull]
      public IBlockNode Block
      {
        get
        {
          return (IBlockNode) FindChildByRole(VB_BODY);
        }
      }

      [CanBeNull]
      public ITokenNode EndSub
      {
        get
        {
          return (ITokenNode) FindChildByRole(VB_END_DECLARATION);
        }
      }

      [CanBeNull]
      public IModifierListNode ModifierList
      {
        get
        {
          return (IModifierListNode) FindChildByRole(MODIFIERS_LIST);
        }
      }

      /// <summary>
      /// Null when no New token is among the children. GetNameRange in the derived class reads this
      /// property.
      /// </summary>
      [CanBeNull]
      public ITokenNode NewKeyword
      {
        get
        {
          return (ITokenNode) FindChildByRole(VB_NAME);
        }
      }

      [CanBeNull]
      public IParameterListNode ParameterList
      {
        get
        {
          return (IParameterListNode) FindChildByRole(VB_PARAMETERS_LIST);
        }
      }

      [CanBeNull]
      public ITokenNode SubKeyword
      {
        get
        {
          return (ITokenNode) FindChildByRole(SUB_KEYWORD);
        }
      }

      /// <summary>
      /// Collects all children in the line-terminator role, with the shared empty ITokenNode array
      /// passed as the result template.
      /// </summary>
      public ITokenNode[] lineTerminator
      {
        get
        {
          return (ITokenNode[])
            this.FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
        }
      }

      /// <summary>
      /// Goes through the parameter list child. With no parameter list, the shared empty array is
      /// returned unchanged. Otherwise the search inside the list asks for role 102
      /// (MODIFIERS_LIST), as the parameter list's own role mapping assigns it, with the empty
      /// array as the template.
      /// </summary>
      public IParameterDeclaration[] ParameterDeclarations
      {
        get
        {
            CompositeElement result = this;
            IParameterDeclaration[] ret = EmptyArrays.EMPTY_IParameterDeclaration;

            CompositeElement paramList = (CompositeElement)
              result.FindChildByRole(VB_PARAMETERS_LIST);

            if (paramList != null)
            {
                ret = (IParameterDeclaration[])
                    paramList.FindChildrenByRole(MODIFIERS_LIST,
                                                              ret);
            }

            return ret;
        }
      }

    #endregion

    #region Link access definitions

    #region AttributeList

      /// <summary>
      /// Sets an <see cref="AttributeList"/> inside this constructor
      /// declaration as a replacement of an existing one. To remove an
      /// existing <see cref="AttributeList"/> the method should be called with
      /// <c>null</c> value.
      /// 
      /// An <see cref="AttributeList"/> is set in a correct role.
      /// </summary>
      /// <param name="param">New AttributeList.</param>
      /// <returns>The new <see cref="AttributeList"/>.</returns>
      public virtual IAttributeListNode
                   SetAttributeList(IAttributeListNode param)
      {
          // The cookie is created from IsPhysical() and disposed in the finally block, so every
          // exit releases it, including early null returns and exceptions thrown by
          // ModificationUtil.
          WriteLockCookie lock_ = 
                      WriteLockCookie.Create(this.IsPhysical());
          try
          {
              // A null anchor makes GetNextFilteredChild yield the first filtered child. The
              // attribute list is expected first, so no walk is needed.
              TreeElement anchorBeforeInsertedElement = null;
              TreeElement currentElement = 
                              this.GetNextFilteredChild(anchorBeforeInsertedElement);

              TreeElement newElement = null;

              TreeElement firstChild = GetNextFilteredChild(anchorBeforeInsertedElement);

              // Three cases. With no children, the list is appended, or nothing happens for null.
              // When the first child is an attribute list, it is replaced or deleted. For any
              // other first child, the list is inserted before it. Example: with children
              // [ModifierList, Sub, New] and a new list, the list lands before ModifierList and is
              // returned.
              if(firstChild == null)
              {
                  if (param != null) {
                        newElement = anchorBeforeInsertedElement = (TreeElement)
                                     ModificationUtil.AddChildAfter(this, 
                                                                    anchorBeforeInsertedElement, 
                                                                    param);
                  }
                  else return null;
              } 
              else if(firstChild.type == ElementType.ATTRIBUTE_LIST) 
              {
                  if (param != null) {
                      newElement = anchorBeforeInsertedElement = (TreeElement)
                                    ModificationUtil.ReplaceChild(firstChild, 
                                                                param);
                     }
                  else 
                  {
                      // The next child is read before the delete. Removal leaves newElement null,
                      // so the method returns null.
                      anchorBeforeInsertedElement = this.GetNextFilteredChild(firstChild);

                      ModificationUtil.DeleteChild(firstChild);
                  }
              }
              else 
              {
                  if (param == null) return null;
                  // Insertion keeps the old first child, which now follows the inserted list and
                  // becomes the anchor.
                  newElement = (TreeElement)
                                 ModificationUtil.AddChildBefore(firstChild, 
                                                                 param);

                  anchorBeforeInsertedElement = firstChild;

              }

              // Returns the node handed back by ModificationUtil, or null when nothing was added
              // or replaced.
              return (IAttributeListNode) newElement; 
          }
          finally
          {
              lock_.Dispose();
          }
      }

    #endregion

    #region Block

      /// <summary>
      /// Sets a <see cref="Block"/> inside this constructor
      /// declaration as a replacement of an existing one. To remove an
      /// existing <see cref="Block"/> the method should be called with
      /// <c>null</c> value.
      /// 
      /// A <see cref="Block"/> is set in a correct role.
      /// </summary>
      /// <param name="param">New Block.</param>
      /// <returns>The new <see cref="Block"/>.</returns>
      public virtual IBlockNode SetBlock(IBlockNode param)
      {
          WriteLockCookie lock_ =
                      WriteLockCookie.Create(this.IsPhysical());
          
          try
          {
              // The walk keeps anchorBeforeInsertedElement on the last child confirmed in order,
              // and each GetNextFilteredChild(anchor) call looks at the child right after it.
              TreeElement anchorBeforeInsertedElement = null;
              TreeElement currentElement = this.GetNextFilteredChild(anchorBeforeInsertedElement);

              TreeElement newElement = null;

              TreeElement someElement = null;

              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              // Optional attribute list. The refetch uses the unchanged anchor, so it yields the
              // same child, which then becomes the anchor. Only one attribute list is stepped
              // over.
              if(someElement != null && 
                 someElement.type == ElementType.ATTRIBUTE_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if (someElement == null) return null;

                  if (someElement.type == ElementType.ATTRIBUTE_LIST) 
                    anchorBeforeInsertedElement = someElement;
                  else return null;
              }

              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              // Optional modifier list, stepped over the same way as the attribute list.
              if(someElement != null && 
                 someElement.type == ElementType.MODIFIER_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if(someElement == null) return null;

                  if (someElement.type == ElementType.MODIFIER_LIST)
                    anchorBeforeInsertedElement = someElement;
                  else return null;
              }

              // Sub is required. Without it, the method returns null before any change is made.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) return null;
              if (someElement.type == TokenType.SUB_KEYWORD) 
                 anchorBeforeInsertedElement = someElement;
              else return null;

              // New must follow Sub directly; otherwise the method returns null with the tree
              // unchanged.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) return null;

              if(someElement.type == TokenType.NEW_KEYWORD)
                anchorBeforeInsertedElement = someElement;
              else return null;

              // Optional parameter list. When it is present, someElement ends up as the list
              // itself, so the terminator loop below is skipped and the terminators after the list
              // are handled by the next block instead.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == ElementType.PARAMETER_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if(someElement == null) return null;

                  if (someElement.type == ElementType.PARAMETER_LIST)
                    anchorBeforeInsertedElement = someElement;
                  else return null;

              }

              // The following line terminators are stepped over one by one. The loop ends at the
              // first child that is not a line terminator, or returns null at the end of the children.
              if (someElement.type == TokenType.LINE_TERMINATOR) 
              {
                do {
                    someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                    if(someElement == null) return null;

                    if(someElement.type == TokenType.LINE_TERMINATOR)
                       anchorBeforeInsertedElement = someElement;
                    else break;

                } while(someElement.type == TokenType.LINE_TERMINATOR);
              }

              // Handles line terminators after the parameter list; when there is no list, the loop
              // above has already moved past them. When a block is being set, each terminator is
              // kept and the anchor moves past it. When removing, each terminator is deleted and
              // the anchor moves to the child after it.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == TokenType.LINE_TERMINATOR && 
                 someElement.type == TokenType.LINE_TERMINATOR) 
              {
                  do {
                      someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                      // The children ran out before a block. A factory error element is appended
                      // after the anchor and becomes the anchor, and the loop ends because
                      // someElement is null.
                      if(someElement == null)
                      {
                          newElement = anchorBeforeInsertedElement = (TreeElement) 
                                       ModificationUtil.AddChildAfter(this, 
                                                                      anchorBeforeInsertedElement, 
                                                                      TreeElementFactory.CreateErrorElement(""));
                      }
                      else if(someElement.type == TokenType.LINE_TERMINATOR) 
                      {
                          if (param != null)
                            {
                              anchorBeforeInsertedElement = someElement;
                            }
                          else 
                          {
                              // The following child is taken before the delete, so the anchor
                              // never points at the removed terminator.
                              anchorBeforeInsertedElement = GetNextFilteredChild(someElement);

                              ModificationUtil.DeleteChild(someElement);
                          }
                      }
                      else break;
                  } while(someElement != null && someElement.type == 
                                     TokenType.LINE_TERMINATOR);
              }

              // Target step, with the same three cases as SetAttributeList: append at the end,
              // replace or delete an existing BLOCK, or insert before the child found here.
              // Example: for [Sub, New, ParameterList, LineTerminator, Block, EndSub] with a new
              // block, the walk stops on the terminator, Block is replaced, and the new block is
              // returned.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) 
              {
                  if (param != null) {
                        newElement = anchorBeforeInsertedElement = (TreeElement)
                                     ModificationUtil.AddChildAfter(this, 
                                                                    anchorBeforeInsertedElement, 
                                                                    param);
                  }
                  else return null;
              } 
              else if(someElement.type == ElementType.BLOCK) 
              {
                  if (param != null) {
                      newElement = anchorBeforeInsertedElement = (TreeElement)
                                    ModificationUtil.ReplaceChild(someElement, 
                                                                param);
                     }
                  else 
                  {
                      // On removal, newElement stays null, so the method returns null after the
                      // trailing terminator step.
                      anchorBeforeInsertedElement = this.GetNextFilteredChild(someElement);

                      ModificationUtil.DeleteChild(someElement);
                  }
              }
              else 
              {
                  if (param == null) return null;
                  newElement = (TreeElement)
                                 ModificationUtil.AddChildBefore(someElement, 
                                                                 param);

                  anchorBeforeInsertedElement = someElement;

              }

              // Trailing terminators after the block are treated the same way: kept when setting,
              // deleted when removing, and an error element is appended if the children end here.
              // The first other child ends the method with the result.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == TokenType.LINE_TERMINATOR && 
                 someElement.type == TokenType.LINE_TERMINATOR) 
              {
                  do {
                      someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                      if(someElement == null)
                      {
                          anchorBeforeInsertedElement = (TreeElement) 
                                       ModificationUtil.AddChildAfter(this, 
                                                                      anchorBeforeInsertedElement, 
                                                                      TreeElementFactory.CreateErrorElement(""));
                      }
                      else if(someElement.type == TokenType.LINE_TERMINATOR) 
                      {
                          if (param != null)
                            {
                              anchorBeforeInsertedElement = someElement;
                            }
                          else 
                          {
                              anchorBeforeInsertedElement = GetNextFilteredChild(someElement);

                              ModificationUtil.DeleteChild(someElement);
                          }
                      }
                      else return (IBlockNode) newElement;
                  } while(someElement != null && someElement.type == 
                                     TokenType.LINE_TERMINATOR);
              }

              return (IBlockNode) newElement; 
          }
          finally
          {
              lock_.Dispose();
          }
      }

    #endregion

    #region ModifierList

      /// <summary>
      /// Sets a <see cref="ModifierList"/> inside this constructor
      /// declaration as a replacement of an existing one. To remove an
      /// existing <see cref="ModifierList"/> the method should be called with
      /// <c>null</c> value.
      /// 
      /// A <see cref="ModifierList"/> is set in a correct role.
      /// </summary>
      /// <param name="param">New ModifierList.</param>
      /// <returns>The new <see cref="ModifierList"/>.</returns>
      public virtual IModifierListNode SetModifierList(IModifierListNode param)
      {
          WriteLockCookie lock_ = 
                      WriteLockCookie.Create(this.IsPhysical());
          try
          {
              TreeElement anchorBeforeInsertedElement = null;
              TreeElement currentElement = 
                              this.GetNextFilteredChild(anchorBeforeInsertedElement);

              TreeElement newElement = null;

              TreeElement someElement = null;

              // Steps over an optional attribute list, the only part placed before the modifiers.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == ElementType.ATTRIBUTE_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if (someElement == null) return null;

                  if (someElement.type == ElementType.ATTRIBUTE_LIST) 
                    anchorBeforeInsertedElement = someElement;
                  else return null;
              }

              // Target step: append when nothing follows, replace or delete an existing
              // MODIFIER_LIST, or else insert before the child here. Example: with [AttributeList,
              // Sub, New] and a new list, the list goes between AttributeList and Sub.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) 
              {
                  if (param != null) {
                        newElement = anchorBeforeInsertedElement = (TreeElement)
                                     ModificationUtil.AddChildAfter(this, 
                                                                    anchorBeforeInsertedElement, 
                                                                    param);
                  }
                  else return null;
              } 
              else if(someElement.type == ElementType.MODIFIER_LIST) 
              {
                  if (param != null) {
                      newElement = anchorBeforeInsertedElement = (TreeElement)
                                    ModificationUtil.ReplaceChild(someElement, 
                                                                param);
                     }
                  else 
                  {
                      // The delete path returns null, because newElement is never set.
                      anchorBeforeInsertedElement = this.GetNextFilteredChild(someElement);

                      ModificationUtil.DeleteChild(someElement);
                  }
              }
              else 
              {
                  if (param == null) return null;
                  newElement = (TreeElement)
                                 ModificationUtil.AddChildBefore(someElement, 
                                                                 param);

                  anchorBeforeInsertedElement = someElement;

              }

              return (IModifierListNode) newElement; 
          }
          finally
          {
              lock_.Dispose();
          }
      }

    #endregion

    #region ParameterList

      /// <summary>
      /// Sets a <see cref="ParameterList"/> inside this constructor
      /// declaration as a replacement of an existing one. To remove an
      /// existing <see cref="ParameterList"/> the method should be called with
      /// <c>null</c> value.
      /// 
      /// A <see cref="ParameterList"/> is set in a correct role.
      /// </summary>
      /// <param name="param">New ParameterList.</param>
      /// <returns>The new <see cref="ParameterList"/>.</returns>
      public virtual IParameterListNode
                   SetParameterList(IParameterListNode param)
      {
          WriteLockCookie lock_ = 
                      WriteLockCookie.Create(this.IsPhysical());
          try
          {
              TreeElement anchorBeforeInsertedElement = null;
              TreeElement currentElement = 
                              this.GetNextFilteredChild(anchorBeforeInsertedElement);

              TreeElement newElement = null;

              TreeElement someElement = null;

              // Walks past the attribute list and the modifier list (each optional), then requires
              // Sub and New. Any mismatch returns null with the tree untouched.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == ElementType.ATTRIBUTE_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if (someElement == null) return null;

                  if (someElement.type == ElementType.ATTRIBUTE_LIST) 
                    anchorBeforeInsertedElement = someElement;
                  else return null;
              }

              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement != null && 
                 someElement.type == ElementType.MODIFIER_LIST) 
              {
                  someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

                  if(someElement == null) return null;

                  if (someElement.type == ElementType.MODIFIER_LIST)
                    anchorBeforeInsertedElement = someElement;
                  else return null;
              }

              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) return null;
              if (someElement.type == TokenType.SUB_KEYWORD) 
                 anchorBeforeInsertedElement = someElement;
              else return null;

              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) return null;

              if(someElement.type == TokenType.NEW_KEYWORD)
                anchorBeforeInsertedElement = someElement;
              else return null;

              // The parameter list belongs right after New. Example: with [Sub, New,
              // LineTerminator, Block] and a new list, the list is inserted before LineTerminator.
              // With null, the same children return null and nothing changes.
              someElement = GetNextFilteredChild(anchorBeforeInsertedElement);

              if(someElement == null) 
              {
                  if (param != null) {
                        newElement = anchorBeforeInsertedElement = (TreeElement)
                                     ModificationUtil.AddChildAfter(this, 
                                                                    anchorBeforeInsertedElement, 
                                                                    param);
                  }
                  else return null;
              } 
              else if(someElement.type == ElementType.PARAMETER_LIST) 
              {
                  if (param != null) {
                      newElement = anchorBeforeInsertedElement = (TreeElement)
                                    ModificationUtil.ReplaceChild(someElement, 
                                                                param);
                     }
                  else 
                  {
                      // The child after the removed list is read first, then the list is deleted,
                      // and the method returns null.
                      anchorBeforeInsertedElement = this.GetNextFilteredChild(someElement);

                      ModificationUtil.DeleteChild(someElement);
                  }
              }
              else 
              {
                  if (param == null) return null;
                  newElement = (TreeElement)
                                 ModificationUtil.AddChildBefore(someElement, 
                                                                 param);

                  anchorBeforeInsertedElement = someElement;

              }

              return (IParameterListNode) newElement; 
          }
          finally
          {
              lock_.Dispose();
          }
      }

    #endregion

    #endregion

    #region ToString
      /// <summary>
      /// Returns a fixed interface name rather than any source text of the declaration.
      /// </summary>
      public override string ToString()
      {
        return "IConstructorDeclaration";
      }
    #endregion
  }
}
