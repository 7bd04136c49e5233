namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// "yield return e;" of an iterator (C# 2.0). The engine reads C# 1.x and the C# 2.0 constructs
  /// of generics, anonymous methods and partial types, not iterators: none of its statements is
  /// one.
  /// </summary>
  public interface IYieldStatement : IStatement
  {
    IExpression Expression { get; }
  }

  public sealed class YieldStatementNavigator
  {
    private YieldStatementNavigator()
    {
    }

    /// <summary>
    /// The yield statement returning the expression, or null.
    /// </summary>
    public static IYieldStatement GetByExpression(IExpression param)
    {
      if (param == null)
        return null;
      IYieldStatement statement = param.GetContainingElement(typeof (IStatement), false) as IYieldStatement;
      return statement != null && statement.Expression == param ? statement : null;
    }
  }
}
