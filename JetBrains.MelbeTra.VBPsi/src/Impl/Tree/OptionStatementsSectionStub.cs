/*
 * Collects Option statements and the line terminators between them, and lets callers read each
 * kind as an array. GetChildRole gives role 101 to option statement nodes and 102 to line
 * terminator tokens, and the two array properties find children by those same numbers, so the
 * constants, GetChildRole and the properties must change together.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
/// <summary>
/// Section node holding the file's Option statements and the line terminators between them.
/// </summary>
internal class OptionStatementsSectionStub : VBCompositeElement, IOptionStatementsSectionNode {
  public virtual IOptionStatementNode AddOptionStatementAfter(IOptionStatementNode param, IOptionStatementNode anchor) {
    throw new System.NotImplementedException("AddOptionStatementAfter");
  }

  public virtual IOptionStatementNode AddOptionStatementBefore(IOptionStatementNode param, IOptionStatementNode anchor) {
    throw new System.NotImplementedException("AddOptionStatementBefore");
  }

  public virtual void RemoveOptionStatement(IOptionStatementNode param) {
    throw new System.NotImplementedException("RemoveOptionStatement");
  }


public const short OPTION_STATEMENT = 101;

public const short LINE_TERMINATOR = 102;

internal OptionStatementsSectionStub() : base(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OPTION_STATEMENTS_SECTION)

						 {
}


public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor)
								     {
visitor.VisitOptionStatementsSectionNode(this);
}


/// <summary>
/// Roles depend only on the child's type, because the section has no fixed order to check; other
/// children get 0.
/// </summary>
public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
																		   {
if (child.type == ElementType.OPTION_STATEMENT)
  return 101;
if (child.type == TokenType.LINE_TERMINATOR)
  return 102;
return 0;
}


										public JetBrains.MelbeTra.VB.Psi.IOptionStatementNode[] OptionStatements { get {
// The cast holds because only nodes of type OPTION_STATEMENT get role 101.
return (JetBrains.MelbeTra.VB.Psi.IOptionStatementNode[])(this.FindChildrenByRole((short)101, JetBrains.MelbeTra.VB.Psi.EmptyArrays.EMPTY_IOptionStatementNode));
}

}


										public JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get {
// Every line terminator token in the section gets role 102, wherever it sits, so this returns all
// of them.
return (JetBrains.MelbeTra.Psi.ITokenNode[])(this.FindChildrenByRole((short)102, EmptyArrays.EMPTY_ITokenNode));
}

}


public override string ToString()							 {
// Returns the interface name, not the statements' source text.
return "IOptionStatementsSection";
}}}
