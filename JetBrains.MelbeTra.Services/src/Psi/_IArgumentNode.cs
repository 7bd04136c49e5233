/*
 * Syntax node for an argument, giving its mode token and the argument list that contains it.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IArgumentNode : ITreeNode  {
    ITokenNode Mode { get; }
    IArgumentListNode ContainingArgumentList { get; }
  }
}
