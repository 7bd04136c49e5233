using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Types;

namespace JetBrains.MelbeTra.Psi.Impl
{
	/// <summary>
	/// Declared type wrapping a known type element; the qualified name and manager are taken from
	/// it once at construction.
	/// </summary>
	internal class DeclaredTypeFromTypeElement : DeclaredTypeBase
	{
		internal DeclaredTypeFromTypeElement(ITypeElement declaredElement)
		{
			Logger.Assert(declaredElement != null, "Declared Element should be != null");

			myTypeElement = declaredElement;
			myFullQualifiedName = declaredElement.QualifiedName;
			myManager = declaredElement.GetManager();
		}

		public override ITypeElement GetTypeElement()
		{
			return myTypeElement;
		}

		private ITypeElement myTypeElement;
	}
}
