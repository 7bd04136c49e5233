using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IArrayCreationExpression"/></summary>
  public sealed class ArrayCreationExpressionNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ArrayCreationExpressionNavigator()
    {
    }
  }
}
