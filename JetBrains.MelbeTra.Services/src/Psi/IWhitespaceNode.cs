/*
 * Whitespace token node that reports whether it is a line break.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IWhitespaceNode : ITokenNode, ITreeNode  {
    bool IsNewLine { get; }
  }
}
