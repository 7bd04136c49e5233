namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Mode is the ref or out token before an argument, when one is present.
  /// </summary>
  public interface _IArgumentNode : ITreeNode  {
    ITokenNode Mode { get; }
    IArgumentListNode ContainingArgumentList { get; }
  }
}
