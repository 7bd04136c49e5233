namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Syntax view of the using statement, covering the parenthesised header tokens.
  /// </summary>
  public interface IUsingStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    /// <summary>
    /// Declaration wraps the header locals as one multiple-declaration node.
    /// </summary>
    IMultipleLocalVariableDeclarationNode Declaration { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    ITokenNode UsingKeyword { get; }
    /// <summary>
    /// Returns the declaration node actually inserted in the tree.
    /// </summary>
    IMultipleLocalVariableDeclarationNode SetDeclaration(IMultipleLocalVariableDeclarationNode param);
  }
}
