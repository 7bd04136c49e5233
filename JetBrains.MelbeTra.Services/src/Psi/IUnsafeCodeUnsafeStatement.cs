/*
 * Element view of an unsafe statement, giving its block body and a setter for it.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUnsafeCodeUnsafeStatement : IStatement, _IStatement, IElement  {
    IBlock Body { get; }
    IBlock SetBody(IBlock param);
  }
}
