/*
 * Syntax node for an argument list, holding the argument nodes and the separating comma tokens as
 * arrays, with insertion next to an anchor argument and removal of an argument by reference.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IArgumentListNode : ITreeNode  {
    IArgumentNode[] Arguments { get; }
    ITokenNode[] Comma { get; }
    IArgumentNode AddArgumentBefore(IArgumentNode param, IArgumentNode anchor);
    IArgumentNode AddArgumentAfter(IArgumentNode param, IArgumentNode anchor);
    void RemoveArgument(IArgumentNode param);
  }
}
