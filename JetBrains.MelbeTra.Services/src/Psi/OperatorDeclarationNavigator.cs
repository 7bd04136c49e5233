
/*
 * Finds the operator declaration that owns an attribute, a body block or a parameter. Each method
 * asks the sign-operator navigator first and the conversion-operator navigator second, and returns
 * the first non-null result, or null when both fail.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class OperatorDeclarationNavigator
	{
		private OperatorDeclarationNavigator()
		{
		}

		/// <summary>
		/// When the sign-operator lookup succeeds, the conversion-operator lookup is never called.
		/// </summary>
		public static IOperatorDeclaration GetByAttribute(IAttribute param)
		{
			IOperatorDeclaration _result = null;
			_result = SignOperatorDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			_result = ConversionOperatorDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			return _result;
		}

		/// <summary>
		/// Follows the same two-step fallback order for a body block.
		/// </summary>
		public static IOperatorDeclaration GetByBody(IBlock param)
		{
			IOperatorDeclaration _result = null;
			_result = SignOperatorDeclarationNavigator.GetByBody(param);
			if (_result != null)
				return _result;
			_result = ConversionOperatorDeclarationNavigator.GetByBody(param);
			if (_result != null)
				return _result;
			return _result;
		}

		/// <summary>
		/// Follows the same two-step fallback order for a parameter declaration.
		/// </summary>
		public static IOperatorDeclaration GetByParameterDeclaration(IParameterDeclaration param)
		{
			IOperatorDeclaration _result = null;
			_result = SignOperatorDeclarationNavigator.GetByParameterDeclaration(param);
			if (_result != null)
				return _result;
			_result = ConversionOperatorDeclarationNavigator.GetByParameterDeclaration(param);
			if (_result != null)
				return _result;
			return _result;
		}
	}
}
