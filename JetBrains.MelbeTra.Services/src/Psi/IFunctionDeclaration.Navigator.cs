/*
 * Finds the function-like declaration that owns a block as its body by asking the accessor,
 * method, constructor, destructor and operator navigators in turn. The first non-null answer is
 * returned. If every navigator yields null, so does this method.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class FunctionDeclarationNavigator
	{
		private FunctionDeclarationNavigator()
		{
		}

		public static IFunctionDeclaration GetByBody(IBlock param)
		{
			IFunctionDeclaration result = null;
			
			result = AccessorDeclarationNavigator.GetByBody(param);
			if (result != null)
				return result;

			result = MethodDeclarationNavigator.GetByBody(param);
			if (result != null)
				return result;

			result = ConstructorDeclarationNavigator.GetByBody(param);
			if (result != null)
				return result;

			result = DestructorDeclarationNavigator.GetByBody(param);
			if (result != null)
				return result;

			result = OperatorDeclarationNavigator.GetByBody(param);
			if (result != null)
				return result;

			// This line is reached only when all five navigators returned null, so the result here
			// is null.
			return result;
		}
	}
}
