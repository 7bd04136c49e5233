namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Braced block whose Statements are returned in source order.
  /// </summary>
  public interface _IBlock : IStatement, _IStatement, IElement  {
    IStatement[] Statements { get; }
    /// <summary>
    /// The Before and After variants position the new statement relative to anchor and return the
    /// inserted statement.
    /// </summary>
    IStatement AddStatementBefore(IStatement param, IStatement anchor);
    IStatement AddStatementAfter(IStatement param, IStatement anchor);
    void RemoveStatement(IStatement param);
  }
}
