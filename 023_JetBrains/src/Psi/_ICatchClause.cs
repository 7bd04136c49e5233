namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Catch clause whose body must be a block.
  /// </summary>
  public interface _ICatchClause : IElement  {
    IBlock Body { get; }
    /// <summary>
    /// Returns the block now in the tree.
    /// </summary>
    IBlock SetBody(IBlock param);
  }
}
