/*
 * Narrows a search domain to where a declared element is accessible; a null domain counts as no
 * restriction, so the result is the element's accessibility domain alone.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra
{
	public sealed class SearchHelper
	{
		private SearchHelper()
		{
		}

		public static ISearchDomain IntersectWithAccessDomain(ISearchDomain searchDomain, IDeclaredElement declaredElement)
		{
			ISearchDomain accessibilityDomain = declaredElement.GetAccessibilityDomain();

			if (searchDomain != null)
				return SearchDomainFactory.CreateIntersectionDomain(searchDomain, accessibilityDomain);
			else
				return accessibilityDomain;
		}	
	}
}
