/*
 * Element view of a catch clause, with a getter and a setter for its body block.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _ICatchClause : IElement  {
    IBlock Body { get; }
    IBlock SetBody(IBlock param);
  }
}
