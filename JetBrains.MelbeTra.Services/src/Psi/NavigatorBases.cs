/*
 * Declares three empty public classes; each has only a protected constructor, so only derived
 * classes can create instances.
 */
namespace JetBrains.MelbeTra.Psi
{
	public class _ExpressionNavigator
	{
		protected _ExpressionNavigator() {}
	}
}
namespace JetBrains.MelbeTra.Psi
{
	public class _ReferenceExpressionNavigator
	{
		protected _ReferenceExpressionNavigator() {}
	}
}
namespace JetBrains.MelbeTra.Psi
{
	public class _CreationExpressionNavigator
	{
		protected _CreationExpressionNavigator() {}
	}
}
