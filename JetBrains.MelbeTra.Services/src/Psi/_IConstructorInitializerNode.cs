/*
 * Syntax node for a constructor initializer, giving the colon, the Instance token, the parentheses
 * and an argument list that can be replaced.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IConstructorInitializerNode : IArgumentsOwnerNode, ITreeNode  {
    IArgumentListNode ArgumentList { get; }
    ITokenNode Colon { get; }
    ITokenNode Instance { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    IArgumentListNode SetArgumentList(IArgumentListNode param);
  }
}
