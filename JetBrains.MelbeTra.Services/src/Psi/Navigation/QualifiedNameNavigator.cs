/*
 * Builds a dot-separated qualified name for namespaces, types and type members, recursing through
 * the containing type for members. Any other element gives null.
 */
#pragma warning disable 1591

namespace JetBrains.MelbeTra.Psi.Navigation
{
	public sealed class QualifiedNameNavigator
	{
		private QualifiedNameNavigator()
		{
		}

        public static string GetFullyQualifiedName(IDeclaredElement element)
		{
		    if (element is INamespace) return ((INamespace) element).QualifiedName;
            if (element is ITypeElement) return ((ITypeElement) element).QualifiedName;
            // Member F of type N.C gives "N.C.F". No parameters are added, so overloads share the
            // same name.
            if (element is ITypeMember)
                return GetFullyQualifiedName(((ITypeMember) element).GetContainingType()) + "." + element.ShortName;
            return null;
		}
	}
}
