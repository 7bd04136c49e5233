namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Indexing expression: Operand is the expression that is indexed, and the index arguments come
  /// from IArgumentsOwner.
  /// </summary>
  public interface _IElementAccessExpression : IArgumentsOwner, IExpression, _IExpression, IElement  {
    IExpression Operand { get; }
    /// <summary>
    /// Returns the expression now held by the tree.
    /// </summary>
    IExpression SetOperand(IExpression param);
  }
}
