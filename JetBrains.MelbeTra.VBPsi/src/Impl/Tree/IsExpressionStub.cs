/*
 * Represents a VB "Is" comparison node in the syntax tree. Its filtered children are expected in
 * the order left operand, Is keyword, right operand, and these carry roles 23, 24 and 25, named by
 * the constants at the end. GetChildRole assigns those roles by walking that sequence, and the
 * getters read children back through FindChildByRole with the same numbers. The setters edit the
 * child list in place under a write-lock cookie. The left setters act on the first filtered child,
 * while the right setters first require a left operand and the Is keyword, so the left side must
 * exist before the right side can be set.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Exposes two views of the same three children, IExpression and IExpressionNode; each getter and
  /// setter pair reads or writes the same child slot, only typed differently.
  /// </summary>
  internal class IsExpressionStub : VBBinaryExpressionBase, IIsExpressionNode, IIsExpression
  {
    /// <summary>
    /// Reads role 23, the left operand; the explicit cast throws InvalidCastException if the child
    /// found for that role is not an IExpression.
    /// </summary>
    public IExpression LeftExpr { get { return (IExpression) FindChildByRole(23); } }
    public IExpressionNode LeftExprNode { get { return (IExpressionNode) FindChildByRole(23); } }
    /// <summary>
    /// Role 24 is the Is keyword token; GetChildRole gives this role to any IS_KEYWORD child before
    /// checking anything else.
    /// </summary>
    public ITokenNode OpSign { get { return (ITokenNode) FindChildByRole(24); } }
    /// <summary>
    /// Role 25 is the right operand; GetChildRole only reports it for an expression that follows
    /// both a left expression and the Is keyword.
    /// </summary>
    public IExpression RightExpr { get { return (IExpression) FindChildByRole(25); } }
    public IExpressionNode RightExprNode { get { return (IExpressionNode) FindChildByRole(25); } }

    /// <summary>
    /// Sets, replaces or removes the left operand and returns the node that ended up in the tree,
    /// or null. For example, with children [x, Is, Nothing], a non-null param replaces x and the
    /// replacement is returned. A null param deletes x and returns null.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param) {
      // The cookie is created from IsPhysical() and disposed when the using block exits, which
      // includes each of the early null returns below.
      using (WriteLockCookie.Create(IsPhysical()))
        {
          TreeElement treeElement = null;
          TreeElement firstChild = GetNextFilteredChild(treeElement);
          TreeElement firstChild0 = null;
          // Passing null starts from the beginning, so firstChild is the first filtered child,
          // which is the left-operand slot when the node is well formed.
          firstChild = GetNextFilteredChild(treeElement);

          // A node with no filtered children gets the parameter as its only operand; with a null
          // parameter there is nothing to remove, so nothing changes.
          if (firstChild == null) {
            if (param == null) return null;

            // AddChildAfter receives the null anchor held in treeElement, and its returned node,
            // not param itself, is what callers get back.
            firstChild0 = treeElement = (TreeElement) ModificationUtil.AddChildAfter(this, treeElement, param);
          } else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              // The existing left operand matches one of the accepted expression types, so it is
              // swapped out; the result of ReplaceChild is returned, and callers should keep it
              // rather than param.
              if (param != null) firstChild0 = treeElement = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
              else
                {
                  treeElement = GetNextFilteredChild(firstChild);
                  // With a null param the current left operand is deleted; firstChild0 stays null,
                  // so the method reports null after a removal.
                  ModificationUtil.DeleteChild(firstChild);
                }
            } else
            {
              // The first child is not an accepted expression (for example, the node starts with
              // the Is keyword), so a null param leaves the tree as it is.
              if (param == null) return null;
              // Inserting before the existing first child keeps it in place and puts the new
              // operand ahead of it, so the keyword or other token now follows the left operand.
              firstChild0 = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              treeElement = firstChild;
            }

          // Null here means no operand is now in the left slot, either because nothing was added
          // or because one was deleted.
          return (IExpression) firstChild0;
        }
    }

    /// <summary>
    /// Same steps as SetLeftExpr, typed as IExpressionNode; a null param removes an existing left
    /// operand and returns null.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical()))
        {
          TreeElement treeElement = null;
          TreeElement firstChild = GetNextFilteredChild(treeElement);
          TreeElement firstChild0 = null;
          firstChild = GetNextFilteredChild(treeElement);

          // An empty node can only gain an operand; a null param returns at once without edits.
          if (firstChild == null) {
            if (param == null) return null;

            firstChild0 = treeElement = (TreeElement) ModificationUtil.AddChildAfter(this, treeElement, param);
          } else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              // Replacement is chosen only when the first child is one of the accepted expression
              // types, the same list that GetChildRole uses for role 23.
              if (param != null) firstChild0 = treeElement = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
              else
                {
                  treeElement = GetNextFilteredChild(firstChild);
                  ModificationUtil.DeleteChild(firstChild);
                }
            } else
            {
              // A first child of another type is kept, and the new node is added before it.
              if (param == null) return null;
              firstChild0 = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              treeElement = firstChild;
            }

          return (IExpressionNode) firstChild0;
        }
    }

    /// <summary>
    /// Sets, replaces or removes the right operand, but only on a node that already has a left
    /// expression followed by the Is keyword. If either is missing or of another type, it returns
    /// null and changes nothing, so callers building a node from scratch must set the left side
    /// first and have the keyword in place. With children [x, Is], a non-null param is added after
    /// the keyword.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param) {
      using (WriteLockCookie.Create(IsPhysical()))
        {
          TreeElement treeElement = null;
          TreeElement firstChild = GetNextFilteredChild(treeElement);
          TreeElement firstChild0 = null;
          firstChild = GetNextFilteredChild(treeElement);

          // The walk starts at the first filtered child, which must be an accepted expression to
          // serve as the left operand.
          if (firstChild == null) return null;
          if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            treeElement = firstChild;
          else
            return null;

          // The second filtered child must be the Is keyword; it then becomes the anchor for
          // adding a missing right operand.
          firstChild = GetNextFilteredChild(treeElement);
          if (firstChild == null) return null;
          if (firstChild.type == TokenType.IS_KEYWORD) treeElement = firstChild;
          else
            return null;

          // This third filtered child is the right-operand slot, handled by the same add, replace
          // or delete choice as the left setter.
          firstChild = GetNextFilteredChild(treeElement);

          if (firstChild == null) {
            if (param == null) return null;

            // No right operand exists yet, so param is added after the Is keyword held in
            // treeElement.
            firstChild0 = treeElement = (TreeElement) ModificationUtil.AddChildAfter(this, treeElement, param);
          } else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              // The existing right operand is replaced, and the node returned by ReplaceChild is
              // passed back to the caller.
              if (param != null) firstChild0 = treeElement = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
              else
                {
                  treeElement = GetNextFilteredChild(firstChild);
                  // A null param deletes the right operand; firstChild0 is still null, so the
                  // method returns null.
                  ModificationUtil.DeleteChild(firstChild);
                }
            } else
            {
              if (param == null) return null;
              // The third child is not an accepted expression, so the new operand is inserted
              // before it, directly after the keyword.
              firstChild0 = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              treeElement = firstChild;
            }

          // A non-null result is always the node that ModificationUtil placed in the tree.
          return (IExpression) firstChild0;
        }
    }

    /// <summary>
    /// Same walk and edits as SetRightExpr, typed as IExpressionNode; a missing left expression or
    /// Is keyword makes it return null with no edits.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical()))
        {
          TreeElement treeElement = null;
          TreeElement firstChild = GetNextFilteredChild(treeElement);
          TreeElement firstChild0 = null;
          firstChild = GetNextFilteredChild(treeElement);

          // Without a left operand the right slot cannot be located, so nothing is changed.
          if (firstChild == null) return null;
          if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            treeElement = firstChild;
          else
            return null;

          firstChild = GetNextFilteredChild(treeElement);
          if (firstChild == null) return null;
          // Any token other than IS_KEYWORD in the second slot stops the edit.
          if (firstChild.type == TokenType.IS_KEYWORD) treeElement = firstChild;
          else
            return null;

          firstChild = GetNextFilteredChild(treeElement);

          if (firstChild == null) {
            if (param == null) return null;

            // The new right operand goes after the keyword anchor.
            firstChild0 = treeElement = (TreeElement) ModificationUtil.AddChildAfter(this, treeElement, param);
          } else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              if (param != null) firstChild0 = treeElement = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
              else
                {
                  treeElement = GetNextFilteredChild(firstChild);
                  ModificationUtil.DeleteChild(firstChild);
                }
            } else
            {
              if (param == null) return null;
              firstChild0 = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              treeElement = firstChild;
            }

          return (IExpressionNode) firstChild0;
        }
    }

    /// <summary>
    /// Double dispatch: each visitor type gets the callback that matches its view of this node.
    /// </summary>
    public override void    Accept(ElementVisitor visitor) { visitor.VisitIsExpression(this); }
    public override void    Accept(TreeNodeVisitor visitor) { visitor.VisitIsExpressionNode(this); }
    /// <summary>
    /// Returns a fixed name rather than source text, so it cannot be used to read the expression
    /// back.
    /// </summary>
    public override string  ToString() { return "IIsExpression"; }


    /// <summary>
    /// Maps a child to its role by walking the filtered children in the order expression, Is
    /// keyword, expression, returning 23, 24 or 25 for the matching position and 0 otherwise. For
    /// [x, Is, Nothing], x gives 23, Is gives 24 and Nothing gives 25. If the left operand is
    /// missing, every child except an Is keyword gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      // This check comes before the parent and position checks, so any IS_KEYWORD token gets 24,
      // even one in another slot or under another parent.
      if (child.type == TokenType.IS_KEYWORD) return 24;

      TreeElement firstChild = GetNextFilteredChild(null);
      if (firstChild == null) return 0;
      // A node from elsewhere in the tree has no role here, even if it is of a matching type.
      if (child.parent != this) return 0;

      // The first slot must be an accepted expression; if it is any other type, the walk cannot
      // line up the later slots, so every remaining child gets 0.
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          if (child == firstChild) return 23;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        }else
          return 0;

      // The second slot must be the keyword; if it is not, the right operand cannot be identified.
      if (firstChild.type == TokenType.IS_KEYWORD)
        {
          if (child == firstChild) return 24;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        }else
          return 0;

      // The third slot must again be an accepted expression to get role 25.
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          if (child == firstChild) return 25;
          firstChild = GetNextFilteredChild(firstChild);
          if (firstChild == null) return 0;
        }else
          return 0;

      // Reached by a child beyond the third filtered position, or by one that GetNextFilteredChild
      // skips, since neither equals any slot visited above.
      return 0;
    }
    /// <summary>
    /// The element type passed to the base is IS_EXPRESSION, the same type that the setters accept
    /// as a nested operand.
    /// </summary>
    internal IsExpressionStub() : base(ElementType.IS_EXPRESSION) { }
    /// <summary>
    /// These values match the numbers used in the getters and returned by GetChildRole: 23 for the
    /// left operand, 24 for the Is keyword and 25 for the right operand.
    /// </summary>
    public const short VB_OP1     = 23;
    public const short VB_OP_SIGN = 24;
    public const short VB_OP2     = 25;
  }
}
