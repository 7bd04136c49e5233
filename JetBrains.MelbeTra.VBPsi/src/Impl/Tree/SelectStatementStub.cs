/*
 * Represents a VB Select statement node. GetChildRole assigns each child a numeric role, the
 * constants name those roles, and the accessor properties look children up by role. GetChildRole
 * first matches child types directly, then falls back to walking the children in order against the
 * layout Select, optional Case, expression, terminators, case statements, End Select.
 * SetExpression and SetExpressionNode walk past the same leading keywords under a write lock to
 * insert, replace or delete the selector expression. The two Accept overloads send the node to the
 * statement visitor and to the tree-node visitor.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
internal class SelectStatementStub : VBCompositeElement, ISelectStatementNode, ISelectStatement {
  public virtual ICaseStatementNode AddCaseStatementAfter(ICaseStatementNode param, ICaseStatementNode anchor) {
    throw new System.NotImplementedException("AddCaseStatementAfter");
  }

  public virtual ICaseStatementNode AddCaseStatementBefore(ICaseStatementNode param, ICaseStatementNode anchor) {
    throw new System.NotImplementedException("AddCaseStatementBefore");
  }

  public virtual void RemoveCaseStatement(ICaseStatementNode param) {
    throw new System.NotImplementedException("RemoveCaseStatement");
  }


public const short SELECT_KEYWORD = 101;

public const short CASE_KEYWORD = 102;

public const short EXPRESSION = 103;

public const short STATEMENT_TERMINATOR = 104;

public const short LINE_TERMINATOR = 106;

public const short CASE_STMT = 107;

public const short VB_END_DECLARATION = 40;

/// <summary>
/// Holds the 30 expression element types accepted as the selector. The type chains in SetExpression
/// and SetExpressionNode test exactly the same 30 types, so an expression type added here must also
/// be added to both chains, or the setters will treat such a child as a non-expression.
/// </summary>
private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);


internal SelectStatementStub() : base(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SELECT_STATEMENT)

						 {
}


public override void Accept(ElementVisitor visitor)
								     {
visitor.VisitSelectStatement(this);
}


public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor)
								     {
visitor.VisitSelectStatementNode(this);
}


/// <summary>
/// A direct type match returns a role whatever the child's position. Only a LINE_TERMINATOR, or a
/// child of some other type, reaches the positional walk below.
/// </summary>
public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
																		   {
if (child.type == ElementType.CASE_STATEMENT)
  return 107;
if (child.type == TokenType.CASE_KEYWORD)
  return 102;
if (child.type == TokenType.SELECT_KEYWORD)
  return 101;
if (child.type == TokenType.END_SELECT)
  return 40;
if (CHILD_ROLE_0[child.type])
  return 103;
if (child.type == TokenType.COLON)
  return 104;

// Steps through the children in order, matching each against the expected slot. It returns the
// role of the slot where child sits, or 0 on any mismatch or when the children run out. Example:
// for Select, Case, expr, LineTerminator, CaseStatement, LineTerminator, End Select, the first
// LineTerminator gets 104 from the terminator loop and the second gets 106 from the case-statement
// loop.
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement current = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)null);
if (current == null)
  return 0;
// A child of another node can occupy no slot here, so it gets 0.
if (child.parent != this)
  return 0;
if (current.type != TokenType.SELECT_KEYWORD)
  return 0;
if (current == child)
  return 101;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
// Case after Select is optional. Without it, the walk goes straight to the expression slot.
if (current.type == TokenType.CASE_KEYWORD) {
if (current == child)
  return 102;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
}
if (!CHILD_ROLE_0[current.type])
  return 0;
if (current == child)
  return 103;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
// Colons and line terminators right after the expression all take role 104. A line terminator in
// this run is therefore listed under StatementTerminators, not under lineTerminator.
while (current.type == TokenType.COLON || current.type == TokenType.LINE_TERMINATOR) {
if (current == child)
  return 104;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
}
// Each pass covers one CaseStatement (107) together with the line terminators around it (106).
// Passes repeat while another case statement follows.
while (current.type == TokenType.LINE_TERMINATOR || current.type == ElementType.CASE_STATEMENT) {
while (current.type == TokenType.LINE_TERMINATOR) {
if (current == child)
  return 106;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
}
if (current.type != ElementType.CASE_STATEMENT)
  return 0;
if (current == child)
  return 107;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
while (current.type == TokenType.LINE_TERMINATOR) {
if (current == child)
  return 106;
current = this.GetNextFilteredChild(current);
if (current == null)
  return 0;
}
}
// Whatever follows the last case statement and its terminators must be End Select, which gets role
// 40. A child placed after End Select reaches the final return and gets 0.
if (current.type != TokenType.END_SELECT)
  return 0;
if (current == child)
  return 40;
return 0;
}


													/// <summary>
													/// Each accessor depends on GetChildRole and returns
													/// the child, or children, whose role equals the
													/// matching constant. For example, CaseKeyword looks
													/// up role 102, and GetChildRole gives that role to a
													/// CASE_KEYWORD token.
													/// </summary>
													public JetBrains.MelbeTra.Psi.ITokenNode CaseKeyword { get {
return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole((short)102)));
}

}


										/// <summary>
										/// Gathers every child with role 107, which GetChildRole
										/// gives to CASE_STATEMENT elements. The shared empty
										/// ICaseStatementNode array is passed along with the role.
										/// </summary>
										public JetBrains.MelbeTra.VB.Psi.ICaseStatementNode[] CaseStatements { get {
return (JetBrains.MelbeTra.VB.Psi.ICaseStatementNode[])(this.FindChildrenByRole((short)107, JetBrains.MelbeTra.VB.Psi.EmptyArrays.EMPTY_ICaseStatementNode));
}

}


													public JetBrains.MelbeTra.Psi.ITokenNode EndSelect { get {
return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole((short)40)));
}

}


													/// <summary>
													/// Expression and ExpressionNode read the same
													/// role-103 child, cast to the two different
													/// interfaces.
													/// </summary>
													public JetBrains.MelbeTra.VB.Psi.IExpression Expression { get {
return ((JetBrains.MelbeTra.VB.Psi.IExpression)(this.FindChildByRole((short)103)));
}

}


													public JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode { get {
return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(this.FindChildByRole((short)103)));
}

}


													public JetBrains.MelbeTra.Psi.ITokenNode SelectKeyword { get {
return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole((short)101)));
}

}


													public JetBrains.MelbeTra.Psi.ITokenNode[] StatementTerminators { get {
return (JetBrains.MelbeTra.Psi.ITokenNode[])(this.FindChildrenByRole((short)104, EmptyArrays.EMPTY_ITokenNode));
}

}


										/// <summary>
										/// Holds only the line terminators around case statements.
										/// Those directly after the expression carry role 104 and
										/// appear in StatementTerminators instead.
										/// </summary>
										public JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get {
return (JetBrains.MelbeTra.Psi.ITokenNode[])(this.FindChildrenByRole((short)106, EmptyArrays.EMPTY_ITokenNode));
}

}


													/// <summary>
													/// Sets, replaces or removes the selector expression
													/// and returns the node now in the tree, or null. The
													/// write cookie is created with IsPhysical() and
													/// disposed in finally, so every early return inside
													/// the try also releases it.
													/// </summary>
													public virtual JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param) { WriteLockCookie l_modificationUtilSequence_27_1 = WriteLockCookie.Create(this.IsPhysical());
try {
{
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement temp1_baseToken = null;
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement temp1_tok;
temp1_tok = this.GetNextFilteredChild(temp1_baseToken);
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement saveToken = null;
temp1_tok = this.GetNextFilteredChild(temp1_baseToken);
if (temp1_tok == null)
  return ((JetBrains.MelbeTra.VB.Psi.IExpression)(saveToken));
// Without a leading Select keyword there is no slot for the expression, so the tree is left
// unchanged and null is returned.
if (temp1_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.SELECT_KEYWORD)
  temp1_baseToken = temp1_tok;
else
  return ((JetBrains.MelbeTra.VB.Psi.IExpression)(saveToken));
temp1_tok = this.GetNextFilteredChild(temp1_baseToken);
// An optional Case keyword becomes the anchor, so the expression is placed after Select Case
// rather than between the two keywords.
if ((temp1_tok != null && temp1_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.CASE_KEYWORD)) {
temp1_tok = this.GetNextFilteredChild(temp1_baseToken);
if (temp1_tok == null)
  return ((JetBrains.MelbeTra.VB.Psi.IExpression)(saveToken));
if (temp1_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.CASE_KEYWORD)
  temp1_baseToken = temp1_tok;
else
  return ((JetBrains.MelbeTra.VB.Psi.IExpression)(saveToken));
}
temp1_tok = this.GetNextFilteredChild(temp1_baseToken);
// No child follows the anchor, so param is appended after it. For example, a node holding only
// Select and Case gains the expression as its third child. A null param changes nothing.
if (temp1_tok == null) {
if (param == null)
  return null;
else
  saveToken = temp1_baseToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, temp1_baseToken, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
}
else if ((((((temp1_tok.type == ElementType.OBJECT_CREATION_EXPRESSION || temp1_tok.type == ElementType.LOGICAL_XOR_EXPRESSION || temp1_tok.type == ElementType.UNARY_NEGATION_EXPRESSION || temp1_tok.type == ElementType.INDEX_EXPRESSION || temp1_tok.type == ElementType.CONCATENATION_EXPRESSION || temp1_tok.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || temp1_tok.type == ElementType.IS_EXPRESSION || temp1_tok.type == ElementType.INTEGER_DIVISION_EXPRESSION || temp1_tok.type == ElementType.PARENTHESIZED_EXPRESSION || temp1_tok.type == ElementType.MODULUS_EXPRESSION || temp1_tok.type == ElementType.LOGICAL_OR_EXPRESSION || temp1_tok.type == ElementType.IS_NOT_EXPRESSION || temp1_tok.type == ElementType.ADDRESS_OF_EXPRESSION || temp1_tok.type == ElementType.RELATIONAL_EXPRESSION || temp1_tok.type == ElementType.MULTIPLICATIVE_EXPRESSION || temp1_tok.type == ElementType.EXPONENTIATION_EXPRESSION || temp1_tok.type == ElementType.LOGICAL_NOT_EXPRESSION || temp1_tok.type == ElementType.REFERENCE_EXPRESSION || temp1_tok.type == ElementType.TYPE_OF_IS_EXPRESSION || temp1_tok.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || temp1_tok.type == ElementType.CAST_EXPRESSION || temp1_tok.type == ElementType.LOGICAL_AND_EXPRESSION || temp1_tok.type == ElementType.GET_TYPE_EXPRESSION || temp1_tok.type == ElementType.SHIFT_EXPRESSION) || temp1_tok.type == ElementType.INSTANCE_EXPRESSION || temp1_tok.type == ElementType.ARRAY_CREATION_EXPRESSION || temp1_tok.type == ElementType.LITERAL_EXPRESSION || temp1_tok.type == ElementType.ADDITIVE_EXPRESSION || temp1_tok.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || temp1_tok.type == ElementType.LIKE_EXPRESSION)))) {
// An existing expression is replaced by param and the new node is returned. With a null param the
// expression is deleted, and null is returned because saveToken is never set.
if (param != null)
  saveToken = temp1_baseToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(temp1_tok, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
else {
temp1_baseToken = this.GetNextFilteredChild(temp1_tok);
JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(temp1_tok);
}
}
else {
// Any other child here means the expression is absent, so param is inserted before that child, for
// example before a colon. A null param leaves the tree unchanged.
if (param == null)
  return null;
else
  saveToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(temp1_tok, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
temp1_baseToken = temp1_tok;
}
return ((JetBrains.MelbeTra.VB.Psi.IExpression)(saveToken));
}} finally {
l_modificationUtilSequence_27_1.Dispose();
}
}


													/// <summary>
													/// Follows the same walk and makes the same three
													/// kinds of edit as SetExpression, typed as
													/// IExpressionNode. A change to one setter's walk or
													/// type chain must be mirrored in the other to keep
													/// both in step with GetChildRole.
													/// </summary>
													public virtual JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param) { WriteLockCookie l_modificationUtilSequence_28_1 = WriteLockCookie.Create(this.IsPhysical());
try {
{
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement temp2_baseToken = null;
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement temp2_tok;
temp2_tok = this.GetNextFilteredChild(temp2_baseToken);
JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement saveToken = null;
temp2_tok = this.GetNextFilteredChild(temp2_baseToken);
if (temp2_tok == null)
  return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(saveToken));
if (temp2_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.SELECT_KEYWORD)
  temp2_baseToken = temp2_tok;
else
  return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(saveToken));
temp2_tok = this.GetNextFilteredChild(temp2_baseToken);
if ((temp2_tok != null && temp2_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.CASE_KEYWORD)) {
temp2_tok = this.GetNextFilteredChild(temp2_baseToken);
if (temp2_tok == null)
  return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(saveToken));
if (temp2_tok.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.CASE_KEYWORD)
  temp2_baseToken = temp2_tok;
else
  return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(saveToken));
}
temp2_tok = this.GetNextFilteredChild(temp2_baseToken);
if (temp2_tok == null) {
if (param == null)
  return null;
else
  saveToken = temp2_baseToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, temp2_baseToken, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
}
else if ((((((temp2_tok.type == ElementType.OBJECT_CREATION_EXPRESSION || temp2_tok.type == ElementType.LOGICAL_XOR_EXPRESSION || temp2_tok.type == ElementType.UNARY_NEGATION_EXPRESSION || temp2_tok.type == ElementType.INDEX_EXPRESSION || temp2_tok.type == ElementType.CONCATENATION_EXPRESSION || temp2_tok.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || temp2_tok.type == ElementType.IS_EXPRESSION || temp2_tok.type == ElementType.INTEGER_DIVISION_EXPRESSION || temp2_tok.type == ElementType.PARENTHESIZED_EXPRESSION || temp2_tok.type == ElementType.MODULUS_EXPRESSION || temp2_tok.type == ElementType.LOGICAL_OR_EXPRESSION || temp2_tok.type == ElementType.IS_NOT_EXPRESSION || temp2_tok.type == ElementType.ADDRESS_OF_EXPRESSION || temp2_tok.type == ElementType.RELATIONAL_EXPRESSION || temp2_tok.type == ElementType.MULTIPLICATIVE_EXPRESSION || temp2_tok.type == ElementType.EXPONENTIATION_EXPRESSION || temp2_tok.type == ElementType.LOGICAL_NOT_EXPRESSION || temp2_tok.type == ElementType.REFERENCE_EXPRESSION || temp2_tok.type == ElementType.TYPE_OF_IS_EXPRESSION || temp2_tok.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || temp2_tok.type == ElementType.CAST_EXPRESSION || temp2_tok.type == ElementType.LOGICAL_AND_EXPRESSION || temp2_tok.type == ElementType.GET_TYPE_EXPRESSION || temp2_tok.type == ElementType.SHIFT_EXPRESSION) || temp2_tok.type == ElementType.INSTANCE_EXPRESSION || temp2_tok.type == ElementType.ARRAY_CREATION_EXPRESSION || temp2_tok.type == ElementType.LITERAL_EXPRESSION || temp2_tok.type == ElementType.ADDITIVE_EXPRESSION || temp2_tok.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || temp2_tok.type == ElementType.LIKE_EXPRESSION)))) {
if (param != null)
  saveToken = temp2_baseToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(temp2_tok, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
else {
temp2_baseToken = this.GetNextFilteredChild(temp2_tok);
JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(temp2_tok);
}
}
else {
if (param == null)
  return null;
else
  saveToken = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(temp2_tok, ((JetBrains.MelbeTra.Psi.ITreeNode)(param)))));
temp2_baseToken = temp2_tok;
}
return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(saveToken));
}} finally {
l_modificationUtilSequence_28_1.Dispose();
}
}


/// <summary>
/// Returns the fixed interface name, whatever children the node holds.
/// </summary>
public override string ToString()							 {
return "ISelectStatement";
}}}
