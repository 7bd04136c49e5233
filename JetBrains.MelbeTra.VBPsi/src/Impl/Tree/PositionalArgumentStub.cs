/*
 * Implements the positional argument node of the VB tree, whose content is reached through an
 * expression child. GetChildRole tags any child whose element type is in CHILD_ROLE_0 with role
 * EXPRESSION, and the Expression getter looks up that role. SetExpression looks only at the first
 * child and, inside a write lock, inserts, replaces or deletes the expression. Accept forwards
 * visitors to VisitPositionalArgumentNode.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  #region Using Directives

  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  #endregion
  
  /// <summary>
  /// The constructor passes ElementType.POSITIONAL_ARGUMENT, which makes this node a member of
  /// ElementBitsets.ARGUMENT_BIT_SET.
  /// </summary>
  internal class PositionalArgumentStub: VBCompositeElement, IPositionalArgumentNode
  {
    #region Constants

    /// <summary>
    /// The role number that GetChildRole returns for expression children and that the getter passes
    /// to FindChildByRole. Every other child gets 0, so this value has to stay different from 0.
    /// </summary>
    public const short EXPRESSION = 101;

    #endregion

    #region Constructors

    internal PositionalArgumentStub()
      :
        base(ElementType.POSITIONAL_ARGUMENT)
    {
    }

    #endregion

    #region Base class overriden methods

    /// <summary>
    /// Double dispatch: the visitor receives this node through its positional-argument overload.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitPositionalArgumentNode(this);
        }

    /// <summary>
    /// The same 30 expression element types as ElementBitsets.EXPRESSION_BIT_SET, kept as a private
    /// copy. The type test in SetExpression lists them again, so all three lists need to change
    /// together.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet
        (
          ElementType.ADDITIVE_EXPRESSION,
          ElementType.ADDRESS_OF_EXPRESSION,
          ElementType.ARRAY_CREATION_EXPRESSION,
          ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
          ElementType.CAST_EXPRESSION,
          ElementType.CONCATENATION_EXPRESSION,
          ElementType.DICTIONARY_ACCESS_EXPRESSION,
          ElementType.EXPONENTIATION_EXPRESSION,
          ElementType.GET_TYPE_EXPRESSION,
          ElementType.INDEX_EXPRESSION,
          ElementType.INSTANCE_EXPRESSION,
          ElementType.INTEGER_DIVISION_EXPRESSION,
          ElementType.IS_EXPRESSION,
          ElementType.IS_NOT_EXPRESSION,
          ElementType.LIKE_EXPRESSION,
          ElementType.LITERAL_EXPRESSION,
          ElementType.LOGICAL_AND_EXPRESSION,
          ElementType.LOGICAL_NOT_EXPRESSION,
          ElementType.LOGICAL_OR_EXPRESSION,
          ElementType.LOGICAL_XOR_EXPRESSION,
          ElementType.MODULUS_EXPRESSION,
          ElementType.MULTIPLICATIVE_EXPRESSION,
          ElementType.NAMESPACE_PREFIX_EXPRESSION,
          ElementType.OBJECT_CREATION_EXPRESSION,
          ElementType.PARENTHESIZED_EXPRESSION,
          ElementType.REFERENCE_EXPRESSION,
          ElementType.RELATIONAL_EXPRESSION,
          ElementType.SHIFT_EXPRESSION,
          ElementType.TYPE_OF_IS_EXPRESSION,
          ElementType.UNARY_NEGATION_EXPRESSION
        );

    /// <summary>
    /// Example: a LITERAL_EXPRESSION child is found in CHILD_ROLE_0 and gets role 101; a child of
    /// any type outside the set gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
        {
      if (CHILD_ROLE_0[child.type])
      {
        return EXPRESSION;
      }
      return 0;
        }

    #endregion

    #region IPositionalArgumentNode Members

    public IExpressionNode Expression
        {
      get {
        // Reads the child that GetChildRole tags with role 101 and casts it to IExpressionNode.
        return (IExpressionNode) FindChildByRole(EXPRESSION);
      }
    }

    /// <summary>
    /// Returns the node now in the tree, or null when param is null.
    /// </summary>
    public virtual IExpressionNode SetExpression(IExpressionNode param)
    {
      // The lock is created with IsPhysical() and released by the using block on every path,
      // including the early returns.
      using (WriteLockCookie wLock = WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor_2 = null;
        TreeElement child_2 = GetNextFilteredChild(anchor_2);
        TreeElement anchor_3 = null;
        // GetNextFilteredChild with a null anchor yields the first child considered. The branches
        // below are chosen by whether that child exists and whether its type is an expression
        // type.
        child_2 = GetNextFilteredChild(anchor_2);
        if (child_2 == null)
        {
          // There is no first child and nothing to set, so the node stays unchanged and null is
          // returned.
          if (param == null)
            return null;
          // With no existing child, param is added after the null anchor, and the added node
          // becomes the result through anchor_3.
          anchor_3 = anchor_2 = (TreeElement) ModificationUtil.AddChildAfter(this, anchor_2, param);
        }
        else
        if (child_2.type == ElementType.OBJECT_CREATION_EXPRESSION
          || child_2.type == ElementType.LOGICAL_XOR_EXPRESSION
          || child_2.type == ElementType.UNARY_NEGATION_EXPRESSION
          || child_2.type == ElementType.INDEX_EXPRESSION
          || child_2.type == ElementType.CONCATENATION_EXPRESSION
          || child_2.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || child_2.type == ElementType.IS_EXPRESSION
          || child_2.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || child_2.type == ElementType.PARENTHESIZED_EXPRESSION
          || child_2.type == ElementType.MODULUS_EXPRESSION
          || child_2.type == ElementType.LOGICAL_OR_EXPRESSION
          || child_2.type == ElementType.IS_NOT_EXPRESSION
          || child_2.type == ElementType.ADDRESS_OF_EXPRESSION
          || child_2.type == ElementType.RELATIONAL_EXPRESSION
          || child_2.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || child_2.type == ElementType.EXPONENTIATION_EXPRESSION
          || child_2.type == ElementType.LOGICAL_NOT_EXPRESSION
          || child_2.type == ElementType.REFERENCE_EXPRESSION
          || child_2.type == ElementType.TYPE_OF_IS_EXPRESSION
          || child_2.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || child_2.type == ElementType.CAST_EXPRESSION
          || child_2.type == ElementType.LOGICAL_AND_EXPRESSION
          || child_2.type == ElementType.GET_TYPE_EXPRESSION
          || child_2.type == ElementType.SHIFT_EXPRESSION
          || child_2.type == ElementType.INSTANCE_EXPRESSION
          || child_2.type == ElementType.ARRAY_CREATION_EXPRESSION
          || child_2.type == ElementType.LITERAL_EXPRESSION
          || child_2.type == ElementType.ADDITIVE_EXPRESSION
          || child_2.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || child_2.type == ElementType.LIKE_EXPRESSION
          )
        {
          // Example: when the first child is a LITERAL_EXPRESSION and param is not null, that
          // child is replaced and the node returned by ReplaceChild is the result.
          if (param != null)
          {
            anchor_3 = anchor_2 = (TreeElement) ModificationUtil.ReplaceChild(child_2, param);
          }
          else
          {
            // A null param removes the existing expression; anchor_3 stays null, so the method
            // returns null.
            anchor_2 = GetNextFilteredChild(child_2);
            ModificationUtil.DeleteChild(child_2);
          }
         }
        else
        {
          // The first child is not an expression, and a null param leaves it untouched.
          if (param == null)
            return null;
          // param is inserted ahead of the non-expression first child, and the inserted node
          // becomes the result.
          anchor_3 = (TreeElement) ModificationUtil.AddChildBefore(child_2, param);
          anchor_2 = child_2;
        }
        return (IExpressionNode) anchor_3;
      }
    }

    #endregion

    public override string ToString()
    {
      // The text is fixed and does not depend on the node's children.
      return "IPositionalArgument";
    }
  }
}
