namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// A goto case statement; ValueExpression is the target case label value.
  /// </summary>
  public interface _IGotoCaseStatement : IStatement, _IStatement, IElement  {
    IExpression ValueExpression { get; }
    /// <summary>
    /// Returns the expression now held by the tree.
    /// </summary>
    IExpression SetValueExpression(IExpression param);
  }
}
