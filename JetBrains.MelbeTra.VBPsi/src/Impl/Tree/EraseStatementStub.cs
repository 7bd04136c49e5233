/*
 * Represents a VB Erase statement node: the Erase keyword followed by expressions separated by
 * commas. GetChildRole classifies each child: commas and the keyword by token type, operands by
 * membership in a fixed set of expression element types. The properties read the children back by
 * those roles. The node accepts both element visitors and tree-node visitors, each dispatching to
 * its own visit method.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

// MelbeTra disable RedundantEmptyObjectCreationArgumentList
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class EraseStatementStub : VBCompositeElement, IEraseStatementNode, IEraseStatement
  {
    /// <summary>
    /// These role numbers are what GetChildRole returns and what the accessors pass to
    /// FindChildByRole and FindChildrenByRole. Each must differ from the others, or one accessor
    /// would pick up another's children.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EXPR = 102;
    public const short VB_COMMA = 5;

    internal EraseStatementStub() : base (ElementType.ERASE_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitEraseStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEraseStatementNode(this);
    }

    /// <summary>
    /// These are the expression element types accepted as erased operands. A child of any
    /// expression type not listed here gets role 0 and is absent from Expressions and
    /// ExpressionsNode.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
      ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION,
      ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION,
      ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION,
      ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION,
      ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION,
      ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION,
      ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    /// <summary>
    /// Each child is tested against the comma token, then the expression set, then the Erase
    /// keyword. The first match decides the role, and anything matching none of them gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.COMMA)
        return VB_COMMA;
      if (CHILD_ROLE_0[child.type])
        return EXPR;
      if (child.type == TokenType.ERASE_KEYWORD)
        return VB_KEYWORD;
      return 0;
    }

    /// <summary>
    /// Commas and operands are kept as separate role lists, so this array holds only the
    /// separators. It does not show which operand each comma follows.
    /// </summary>
    public ITokenNode[] Comma { get {return (ITokenNode[])FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);} }
    public ITokenNode EraseKeyword { get {return (ITokenNode)FindChildByRole(VB_KEYWORD);} }
    /// <summary>
    /// Expressions and ExpressionsNode read the same EXPR-role children, typed for the two
    /// interfaces. Each gets an empty array as its fallback when there are none.
    /// </summary>
    public IExpression[] Expressions { get {return (IExpression[])FindChildrenByRole(EXPR, EmptyArrays.EMPTY_IExpression);} }
    public IExpressionNode[] ExpressionsNode { get {return (IExpressionNode[])FindChildrenByRole(EXPR, EmptyArrays.EMPTY_IExpressionNode);} }
    public virtual IExpression AddExpressionBefore(IExpression param, IExpression anchor) {
      throw new NotImplementedException("AddExpressionBefore");
    }

    public virtual IExpressionNode AddExpressionsNodeBefore(IExpressionNode param, IExpressionNode anchor) {
      throw new NotImplementedException("AddExpressionsNodeBefore");
    }

    public virtual IExpression AddExpressionAfter(IExpression param, IExpression anchor) {
      throw new NotImplementedException("AddExpressionAfter");
    }

    public virtual IExpressionNode AddExpressionsNodeAfter(IExpressionNode param, IExpressionNode anchor) {
      throw new NotImplementedException("AddExpressionsNodeAfter");
    }

    public virtual void RemoveExpression(IExpression param) {
      throw new NotImplementedException("RemoveExpression");
    }

    public virtual void RemoveExpressionsNode(IExpressionNode param) {
      throw new NotImplementedException("RemoveExpressionsNode");
    }

    public override String ToString()
    {
      return "IEraseStatement";
    }
  }
}
