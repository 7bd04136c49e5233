/*
 * Defines the concrete syntax node for an If statement. It exposes the condition expression, the
 * If, Then, Else and End If tokens, and the colon and line-terminator tokens. Its statement
 * content sits in a Block, in arrays of ElseIf and Else statement nodes, and in two flat statement
 * sequences. The four arrays are edited through anchored insert and remove methods, while the
 * block and condition use plain setters.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IIfStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.VB.Psi.IBlockNode Block{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode[] Colons{get;}
    new JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode[] ElseIfStatements{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ElseKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IElseStatementNode[] ElseStatements{get;}
    /// <summary>
    /// ElseStmtSeq and IfStmtSeq hold bare IStatementNode items, kept apart from Block and from the
    /// ElseIf and Else nodes. Statements of a branch can therefore be reached through more than one
    /// member, and code that walks branches has to look at each of them.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IStatementNode[] ElseStmtSeq{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode EndIf{get;}
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode IfKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IStatementNode[] IfStmtSeq{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ThenKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator{get;}

    new JetBrains.MelbeTra.VB.Psi.IBlockNode SetBlock(JetBrains.MelbeTra.VB.Psi.IBlockNode param);
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
    /// <summary>
    /// Each Add method takes the new node and an anchor from the same array and returns a node of
    /// the new node's type. Before and After forms exist for all four arrays, eight methods in all.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode AddElseIfStatementBefore(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IElseStatementNode AddElseStatementBefore(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IStatementNode AddElseStmtSeqBefore(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IStatementNode AddIfStmtSeqBefore(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode AddElseIfStatementAfter(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IElseStatementNode AddElseStatementAfter(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IStatementNode AddElseStmtSeqAfter(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IStatementNode AddIfStmtSeqAfter(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor);
    /// <summary>
    /// There is one Remove method per array, each taking the element itself. The Block and the
    /// condition have no remove, only setters.
    /// </summary>
    new void RemoveElseIfStatement(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param);
    new void RemoveElseStatement(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param);
    new void RemoveElseStmtSeq(JetBrains.MelbeTra.VB.Psi.IStatementNode param);
    new void RemoveIfStmtSeq(JetBrains.MelbeTra.VB.Psi.IStatementNode param);
  }
}
