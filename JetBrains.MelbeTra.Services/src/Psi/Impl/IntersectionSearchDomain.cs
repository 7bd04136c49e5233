/*
 * Combines two search domains as their intersection: an element or project item is in scope only
 * when both wrapped domains accept it, with each query passed to both.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class IntersectionSearchDomain : CompositeDomain
	{
		public IntersectionSearchDomain(ISearchDomain firstDomain, ISearchDomain secondDomain) : base(firstDomain, secondDomain)
		{}

		public override bool ContainsElement(IDeclaredElement element)
		{
			return myFirstDomain.ContainsElement(element) && mySecondDomain.ContainsElement(element);
		}

		public override bool ContainsElement(IElement element)
		{
			return myFirstDomain.ContainsElement(element) && mySecondDomain.ContainsElement(element);
		}

		public override bool IntersectsWith(IProjectModelElement projectItem)
		{
			// Because && short-circuits, the second domain is never asked when the first rejects
			// the item.
			return myFirstDomain.IntersectsWith(projectItem) && mySecondDomain.IntersectsWith(projectItem);
		}
	}
}
