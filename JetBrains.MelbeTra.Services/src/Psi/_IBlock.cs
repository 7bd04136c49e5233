/*
 * Element view of a block, exposing its statements as an ordered array that can grow next to an
 * anchor statement or shrink when a statement is removed by reference.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IBlock : IStatement, _IStatement, IElement  {
    IStatement[] Statements { get; }
    IStatement AddStatementBefore(IStatement param, IStatement anchor);
    IStatement AddStatementAfter(IStatement param, IStatement anchor);
    void RemoveStatement(IStatement param);
  }
}
