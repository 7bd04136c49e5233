namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Dest is the assigned target and Source is the value on the right of the operator.
  /// </summary>
  public interface _IAssignmentExpression : IExpression, _IExpression, IElement  {
    IExpression Dest { get; }
    IExpression Source { get; }
    /// <summary>
    /// Each setter returns the expression actually placed in the tree.
    /// </summary>
    IExpression SetDest(IExpression param);
    IExpression SetSource(IExpression param);
  }
}
