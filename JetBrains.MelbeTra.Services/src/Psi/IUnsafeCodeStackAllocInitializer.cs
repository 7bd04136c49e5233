/*
 * Element view of a stackalloc initializer, giving its dimension expression and a setter for it.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUnsafeCodeStackAllocInitializer : IVariableInitializer, IElement  {
    IExpression DimExpr { get; }
    IExpression SetDimExpr(IExpression param);
  }
}
