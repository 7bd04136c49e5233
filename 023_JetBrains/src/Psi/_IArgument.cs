namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Argument whose Value is the passed expression, with any ref or out mode kept on the syntax
  /// node.
  /// </summary>
  public interface _IArgument : IElement  {
    IExpression Value { get; }
    /// <summary>
    /// Returns the expression now held by the tree.
    /// </summary>
    IExpression SetValue(IExpression param);
  }
}
