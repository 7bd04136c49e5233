
/*
 * Tries the class, struct, interface and enum navigators in that order. It returns the first
 * non-null declaration that owns the attribute, or null when none of them matches.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class MemberOwnerDeclarationNavigator
	{
		private MemberOwnerDeclarationNavigator()
		{
		}

		public static IMetaInfoTargetDeclaration GetByAttribute(IAttribute param)
		{
			IMetaInfoTargetDeclaration _result = null;
			_result = ClassDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			_result = StructDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			_result = InterfaceDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			_result = EnumDeclarationNavigator.GetByAttribute(param);
			if (_result != null)
				return _result;
			return _result;
		}
	}
}
