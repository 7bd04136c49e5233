/*
 * Combines two search domains as their union: an element or project item is in scope when either
 * wrapped domain accepts it.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl 
{
	internal class UnionSearchDomain : CompositeDomain
	{
		public UnionSearchDomain(ISearchDomain first, ISearchDomain second) : base(first, second)
		{}

		public override bool ContainsElement(IElement element)
		{
			return myFirstDomain.ContainsElement(element) || mySecondDomain.ContainsElement(element);
		}

		public override bool ContainsElement(IDeclaredElement element)
		{
			return myFirstDomain.ContainsElement(element) || mySecondDomain.ContainsElement(element);
		}

		public override bool IntersectsWith(IProjectModelElement projectItem)
		{
			// With ||, the second domain is consulted only when the first returns false.
			return myFirstDomain.IntersectsWith(projectItem) || mySecondDomain.IntersectsWith(projectItem);
		}
	}
}
