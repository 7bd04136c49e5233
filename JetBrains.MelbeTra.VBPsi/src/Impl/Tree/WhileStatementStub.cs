/*
 * Represents a VB While statement node: a While keyword, a condition expression, line terminators,
 * a body block and an End While token. GetChildRole gives each child a role number, the getters
 * read children back by those roles, and CHILD_ROLE_0 decides which element types count as the
 * condition. The three setters edit the tree in place under a write cookie. Each walks the
 * children from the first one in the order the statement expects, then replaces, deletes, inserts
 * or appends at the slot it edits. A setter returns the node it added or replaced, or null when it
 * deleted, changed nothing, or found the children out of the expected order.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class WhileStatementStub : VBCompositeElement, IWhileStatementNode, IWhileStatement
  {
    /// <summary>
    /// Roles that GetChildRole hands out and the getters look up. A child whose type matches none
    /// of the checks gets role 0.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EXPRESSION = 102;
    public const short LINE_TERMINATOR = 103;
    public const short VB_BLOCK = 39;
    public const short VB_END_DECLARATION = 40;
    /// <summary>
    /// The 30 element types accepted as the loop condition. All three setters repeat this same list
    /// inline. A new expression type must therefore be added here and in each of SetBlock,
    /// SetExpression and SetExpressionNode, or GetChildRole and the setters will disagree about
    /// which child is the condition.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);

    internal WhileStatementStub() : base(ElementType.WHILE_STATEMENT)
    {
    }

    /// <summary>
    /// There are two Accept overloads: this ElementVisitor one dispatches the node as an
    /// IWhileStatement, and the TreeNodeVisitor one as an IWhileStatementNode.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitWhileStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitWhileStatementNode(this);
    }

    /// <summary>
    /// Every type in CHILD_ROLE_0 maps to the single EXPRESSION role, so a RELATIONAL_EXPRESSION
    /// child and a LITERAL_EXPRESSION child both get 102. END_WHILE gets VB_END_DECLARATION (40),
    /// and the BLOCK element gets VB_BLOCK (39).
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (ReferenceEquals(child.type, TokenType.END_WHILE))
      {
        return VB_END_DECLARATION;
      }
      else
      {
        if (ReferenceEquals(child.type, TokenType.WHILE_KEYWORD))
        {
          return VB_KEYWORD;
        }
        else
        {
          if (CHILD_ROLE_0[child.type])
          {
            return EXPRESSION;
          }
          else
          {
            if (ReferenceEquals(child.type, TokenType.LINE_TERMINATOR))
            {
              return LINE_TERMINATOR;
            }
            else
            {
              if (ReferenceEquals(child.type, ElementType.BLOCK))
              {
                return VB_BLOCK;
              }
            }
          }
        }
      }

      // Any other child type falls through to role 0.
      return 0;
    }

    public IBlockNode Block
    {
      get { return (IBlockNode) FindChildByRole(VB_BLOCK); }
    }

    public ITokenNode EndWhile
    {
      get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); }
    }

    /// <summary>
    /// Expression and ExpressionNode read the same EXPRESSION child and differ only in the
    /// interface they cast it to.
    /// </summary>
    public IExpression Expression
    {
      get { return (IExpression) FindChildByRole(EXPRESSION); }
    }

    public IExpressionNode ExpressionNode
    {
      get { return (IExpressionNode) FindChildByRole(EXPRESSION); }
    }

    public ITokenNode WhileKeyword
    {
      get { return (ITokenNode) FindChildByRole(VB_KEYWORD); }
    }

    // collections
    public ITokenNode[] lineTerminator
    {
      // Collects every child with the LINE_TERMINATOR role into an array, since the statement can
      // hold several. EmptyArrays.EMPTY_ITokenNode is passed to the lookup along with the role.
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }

    /// <summary>
    /// Places param in the body slot. The anchor walks past the While keyword, the condition and
    /// any run of line terminators. The child after the anchor is then replaced if it is a BLOCK,
    /// or deleted if it is a BLOCK and param is null; otherwise param is inserted before it.
    /// Example: for the children While, x &lt; 3, terminator, terminator, End While with no block,
    /// the anchor stops on the second terminator and the next child is End While, so param goes in
    /// just before End While.
    /// </summary>
    public virtual IBlockNode SetBlock( IBlockNode param)
    {
      // The using scope releases the write cookie on every return path, including the early null
      // returns.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement oldChild = null;
        TreeElement newChild = null;
        // looking for anchor
        oldChild = GetNextFilteredChild(anchor);
        // If the node has no children, or does not start with the While keyword, the tree is left
        // untouched and null is returned.
        if (oldChild == null)
        {
          return null;
        }

        if (ReferenceEquals(oldChild.type, TokenType.WHILE_KEYWORD))
        {
          anchor = oldChild;
        }
        else
        {
          return null;
        }

        // The second child must be one of the condition expression types, the same set as
        // CHILD_ROLE_0. Otherwise SetBlock returns null without editing, because it cannot place
        // the body.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          return null;
        }

        if (ReferenceEquals(oldChild.type, ElementType.OBJECT_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_XOR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.UNARY_NEGATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INDEX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CONCATENATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.DICTIONARY_ACCESS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INTEGER_DIVISION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.PARENTHESIZED_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MODULUS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_OR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDRESS_OF_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.RELATIONAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MULTIPLICATIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.EXPONENTIATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.REFERENCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.TYPE_OF_IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CAST_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_AND_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.GET_TYPE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.SHIFT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INSTANCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ARRAY_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LITERAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDITIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.NAMESPACE_PREFIX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LIKE_EXPRESSION))
        {
          anchor = oldChild;
        }
        else
        {
          return null;
        }

        // Moves the anchor across consecutive line terminators. The first pass reads the
        // terminator just found again, and the loop stops at the first non-terminator or at the
        // end of the children, leaving the anchor on the last terminator. With no terminator, the
        // anchor stays on the condition.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild != null && ReferenceEquals(oldChild.type, TokenType.LINE_TERMINATOR) && ReferenceEquals(oldChild.type, TokenType.LINE_TERMINATOR))
        {
          // looping for until end of elements sequence
          do
          {
            oldChild = GetNextFilteredChild(anchor);
            if (oldChild == null)
            {
              break;
            }

            if (ReferenceEquals(oldChild.type, TokenType.LINE_TERMINATOR))
            {
              anchor = oldChild;
            }
            else
            {
              break;
            }
          } while (ReferenceEquals(oldChild.type, TokenType.LINE_TERMINATOR));
        }

        // If nothing follows the anchor, the statement has no body yet, so param is appended at
        // the end. A null param in that case changes nothing.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          if (param == null)
          {
            return null;
          }

          // append param to end children list
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        {
          if (ReferenceEquals(oldChild.type, ElementType.BLOCK))
          {
            if (param != null)
            {
              // replace old element with new element
              newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldChild, param);
            }
            else
            {
              // The anchor is moved past the block before the block is deleted. newChild stays
              // null, so a deletion returns null.
              anchor = GetNextFilteredChild(oldChild);
              // no param - delete element
              ModificationUtil.DeleteChild(oldChild);
            }
          }
          else
          {
            // A non-block child here, such as End While, marks where a missing body belongs, so
            // param is inserted before it. A null param means there is nothing to insert.
            if (param == null)
            {
              return null;
            }

            // insert param before old element
            newChild = (TreeElement) ModificationUtil.AddChildBefore(oldChild, param);
            anchor = oldChild;
          }
        }

        // Returns what ModificationUtil's add or replace call gave back, or null after a delete or
        // a no-op.
        return (IBlockNode) newChild;
      }
    }

    /// <summary>
    /// Places param in the condition slot directly after the While keyword. It appends param if the
    /// keyword is the last child, replaces an existing expression, deletes that expression when
    /// param is null, or inserts param before whatever non-expression child follows the keyword.
    /// Example: for While, terminator, block with no condition, param goes in before the
    /// terminator.
    /// </summary>
    public virtual IExpression SetExpression( IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement oldChild = null;
        TreeElement newChild = null;
        // looking for anchor
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          return null;
        }

        // The first child must be the While keyword; otherwise null is returned and nothing is
        // edited.
        if (ReferenceEquals(oldChild.type, TokenType.WHILE_KEYWORD))
        {
          anchor = oldChild;
        }
        else
        {
          return null;
        }

        oldChild = GetNextFilteredChild(anchor);
        // A keyword with nothing after it gets param appended. With a null param there is nothing
        // to remove, so the call returns null.
        if (oldChild == null)
        {
          if (param == null)
          {
            return null;
          }

          // append param to end children list
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else
        {
          // Same 30 types as CHILD_ROLE_0. A child of any other type means the condition is
          // missing at this position.
          if (ReferenceEquals(oldChild.type, ElementType.OBJECT_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_XOR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.UNARY_NEGATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INDEX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CONCATENATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.DICTIONARY_ACCESS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INTEGER_DIVISION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.PARENTHESIZED_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MODULUS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_OR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDRESS_OF_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.RELATIONAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MULTIPLICATIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.EXPONENTIATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.REFERENCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.TYPE_OF_IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CAST_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_AND_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.GET_TYPE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.SHIFT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INSTANCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ARRAY_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LITERAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDITIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.NAMESPACE_PREFIX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LIKE_EXPRESSION))
          {
            if (param != null)
            {
              // replace old element with new element
              newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldChild, (ITreeNode) param);
            }
            else
            {
              // Deleting the condition leaves the keyword followed directly by whatever came after
              // the condition, and the call returns null.
              anchor = GetNextFilteredChild(oldChild);
              // no param - delete element
              ModificationUtil.DeleteChild(oldChild);
            }
          }
          else
          {
            // Insertion needs a node, so a null param with no existing condition changes nothing.
            if (param == null)
            {
              return null;
            }

            // insert param before old element
            newChild = (TreeElement) ModificationUtil.AddChildBefore(oldChild, (ITreeNode) param);
            anchor = oldChild;
          }
        }

        // Null after a delete or a no-op; otherwise the node ModificationUtil returned.
        return (IExpression) newChild;
      }
    }

    /// <summary>
    /// Does the same walk and the same edits as SetExpression, but takes and returns the
    /// IExpressionNode view of the condition. The two setters place the condition identically only
    /// while their inline type lists match.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode( IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement oldChild = null;
        TreeElement newChild = null;
        // looking for anchor
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          return null;
        }

        // The first child must be the While keyword; otherwise null is returned and nothing is
        // edited.
        if (ReferenceEquals(oldChild.type, TokenType.WHILE_KEYWORD))
        {
          anchor = oldChild;
        }
        else
        {
          return null;
        }

        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          if (param == null)
          {
            return null;
          }

          // append param to end children list
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        {
          // Same expression types as CHILD_ROLE_0, listed inline.
          if (ReferenceEquals(oldChild.type, ElementType.OBJECT_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_XOR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.UNARY_NEGATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INDEX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CONCATENATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.DICTIONARY_ACCESS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INTEGER_DIVISION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.PARENTHESIZED_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MODULUS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_OR_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.IS_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDRESS_OF_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.RELATIONAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.MULTIPLICATIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.EXPONENTIATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_NOT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.REFERENCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.TYPE_OF_IS_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.CAST_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LOGICAL_AND_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.GET_TYPE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.SHIFT_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.INSTANCE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ARRAY_CREATION_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LITERAL_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.ADDITIVE_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.NAMESPACE_PREFIX_EXPRESSION) || ReferenceEquals(oldChild.type, ElementType.LIKE_EXPRESSION))
          {
            if (param != null)
            {
              // replace old element with new element
              newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldChild, param);
            }
            else
            {
              // The anchor is moved past the condition before it is deleted, and newChild stays
              // null.
              anchor = GetNextFilteredChild(oldChild);
              // no param - delete element
              ModificationUtil.DeleteChild(oldChild);
            }
          }
          else
          {
            // A non-expression child after the keyword means the condition is missing, so param is
            // inserted before that child.
            if (param == null)
            {
              return null;
            }

            // insert param before old element
            newChild = (TreeElement) ModificationUtil.AddChildBefore(oldChild, param);
            anchor = oldChild;
          }
        }

        return (IExpressionNode) newChild;
      }
    }

    /// <summary>
    /// Returns a fixed label rather than the statement's source text.
    /// </summary>
    public override string ToString()
    {
      return "IWhileStatement";
    }
  }
}
