/*
 * Syntax-node view of a for loop, giving the keyword, the parentheses and the two semicolons that
 * separate initializer, condition and iterators; the initializer and iterator nodes can be
 * replaced.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IForStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode ForKeyword { get; }
    IForInitializerNode Initializer { get; }
    IForIteratorNode Iterators { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    ITokenNode Semicolon1 { get; }
    ITokenNode Semicolon2 { get; }
    IForInitializerNode SetInitializer(IForInitializerNode param);
    IForIteratorNode SetIterators(IForIteratorNode param);
  }
}
