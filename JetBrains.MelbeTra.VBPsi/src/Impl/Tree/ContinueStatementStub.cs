/*
 * Represents a VB Continue statement node. GetChildRole gives a Continue keyword role 20 and a
 * While, Do or For keyword role 102, and every other child 0. ContinueKeyword and ContinueKind
 * fetch children by those two roles.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
internal class ContinueStatementStub : VBCompositeElement, IContinueStatementNode, IContinueStatement {
public const short VB_KEYWORD = 20;

public const short CONTINUE_KIND = 102;

internal ContinueStatementStub() : base(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONTINUE_STATEMENT)

						 {
}


public override void Accept(ElementVisitor visitor)
								     {
visitor.VisitContinueStatement(this);
}


public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor)
								     {
visitor.VisitContinueStatementNode(this);
}


public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
																		   {
// The role comes from the child's type alone, with no check of position or parent. The literals
// 102 and 20 match CONTINUE_KIND and VB_KEYWORD, so those constants and these checks must change
// together.
if (child.type == TokenType.WHILE_KEYWORD)
  return 102;
if (child.type == TokenType.DO_KEYWORD)
  return 102;
if (child.type == TokenType.FOR_KEYWORD)
  return 102;
if (child.type == TokenType.CONTINUE_KEYWORD)
  return 20;
return 0;
}


													public JetBrains.MelbeTra.Psi.ITokenNode ContinueKeyword { get {
return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole((short)20)));
}

}


													public JetBrains.MelbeTra.Psi.ITokenNode ContinueKind { get {
return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole((short)102)));
}

}


public override string ToString()							 {
return "IContinueStatement";
}}}
