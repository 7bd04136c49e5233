using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.VB.Parsing;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
/// <summary>
/// Section node holding the file's Option statements and the line terminators between them.
/// </summary>
internal class OptionStatementsSectionStub : VBCompositeElement, IOptionStatementsSectionNode {
public const short OPTION_STATEMENT = 101;

public const short LINE_TERMINATOR = 102;

internal OptionStatementsSectionStub() : base(JetBrains.MelbeTra.VB.Parsing.ElementType.OPTION_STATEMENTS_SECTION)

						 {
}


public override void Accept(JetBrains.MelbeTra.Psi.Tree.TreeNodeVisitor visitor)
								     {
visitor.VisitOptionStatementsSectionNode(this);
}


/// <summary>
/// Roles depend only on the child's type, because the section has no fixed order to check; other
/// children get 0.
/// </summary>
public override short GetChildRole(JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.TreeElement child)
																		   {
if (child.type == ElementType.OPTION_STATEMENT)
  return 101;
if (child.type == TokenType.LINE_TERMINATOR)
  return 102;
return 0;
}


										public JetBrains.MelbeTra.VB.Psi.Tree.IOptionStatementNode[] OptionStatements { get {
return (JetBrains.MelbeTra.VB.Psi.Tree.IOptionStatementNode[])(this.FindChildrenByRole((short)101, JetBrains.MelbeTra.VB.Psi.Tree.EmptyArrays.EMPTY_IOptionStatementNode));
}

}


										public JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get {
return (JetBrains.MelbeTra.Psi.ITokenNode[])(this.FindChildrenByRole((short)102, EmptyArrays.EMPTY_ITokenNode));
}

}


public override string ToString()							 {
return "IOptionStatementsSection";
}}}
