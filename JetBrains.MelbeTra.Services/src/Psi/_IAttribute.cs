/*
 * Element view of an attribute application, giving its name, which can be replaced, and its
 * constructor argument expressions as an ordered array.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IAttribute : IArgumentsOwner, IElement  {
    IReferenceName Name { get; }
    IExpression[] ConstructorArgumentExpressions { get; }
    IReferenceName SetName(IReferenceName param);
    /// <summary>
    /// Inserts a constructor argument before or after an anchor argument; removal takes the
    /// expression itself.
    /// </summary>
    IExpression AddConstructorArgumentExpressionBefore(IExpression param, IExpression anchor);
    IExpression AddConstructorArgumentExpressionAfter(IExpression param, IExpression anchor);
    void RemoveConstructorArgumentExpression(IExpression param);
  }
}
