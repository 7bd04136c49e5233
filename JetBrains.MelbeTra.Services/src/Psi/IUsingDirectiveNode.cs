/*
 * Syntax-node base for using directives, giving the using keyword and semicolon tokens.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingDirectiveNode : ITreeNode  {
    ITokenNode Semicolon { get; }
    ITokenNode UsingKeyword { get; }
  }
}
