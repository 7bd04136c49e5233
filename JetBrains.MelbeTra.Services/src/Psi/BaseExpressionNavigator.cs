/*
 * Holds no navigation methods, and its private constructor prevents creating instances.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // BaseExpressionNavigator

    public sealed class BaseExpressionNavigator
    {
        private BaseExpressionNavigator() { }
      

    }

}
