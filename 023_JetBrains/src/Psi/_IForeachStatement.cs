namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Foreach loop: IteratorDeclaration is the loop variable, and Collection is the enumerated
  /// expression.
  /// </summary>
  public interface _IForeachStatement : IStatement, _IStatement, IElement  {
    IStatement Body { get; }
    IExpression Collection { get; }
    IForeachVariableDeclaration IteratorDeclaration { get; }
    /// <summary>
    /// Each setter returns the node now held by the tree.
    /// </summary>
    IStatement SetBody(IStatement param);
    IExpression SetCollection(IExpression param);
    IForeachVariableDeclaration SetIteratorDeclaration(IForeachVariableDeclaration param);
  }
}
