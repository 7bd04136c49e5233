/*
 * Supplies the subtype tree of a type: each item's children are the type's immediate inheritors,
 * found by searching the solution again on every call. Only the root is expanded at first.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
	using System.Collections;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.Psi.Search;
	using JetBrains.MelbeTra.Progress;

	internal class InheritorTreeStructure : TreeStructureBase
	{
		private TypeElementItem myRoot;

		public InheritorTreeStructure(ITypeElement root)
		{
			myRoot = new TypeElementItem(root);
		}

		public override TypeElementItem RootInternal
		{
			get
			{
				return myRoot;
			}
		}

		public override ArrayList GetChildrenInternal(TypeElementItem item)
		{
			ArrayList result = new ArrayList();
			ITypeElement element = item.TypeElement;

			// Invalid elements get no children and run no search.
			if (element.IsValid())
			{
				// The manager is cast to PsiManager to reach its Solution and Finder.
				PsiManager manager = element.GetManager() as PsiManager;
				ISolution solution = manager.Solution;
				ArrayList found_elements = new ArrayList(manager.Finder.FindImmediateInheritors(element, SearchDomainFactory.CreateSearchDomain(solution, true), NullProgressIndicator.INSTANCE));
				
				foreach(ITypeElement found_element in found_elements)
				{
					result.Add(new TypeElementItem(found_element));
				}
			}
			return result;
		}

		public override bool CanHaveChildernInternal(TypeElementItem item)
		{
			if (!item.TypeElement.IsValid())
				return false;
			PsiManager manager = item.TypeElement.GetManager() as PsiManager;
			ISolution solution = manager.Solution;

			// Runs the same inheritor search, but through a consumer that records whether anything
			// was reported. The answer is whether at least one inheritor came back.
			FindResultConsumer consumer = new FindResultConsumer();
			manager.Finder.FindImmediateInheritors(item.TypeElement, SearchDomainFactory.CreateSearchDomain(solution, true), consumer, NullProgressIndicator.INSTANCE);
			return consumer.FoundAccurence;
		}

		public override bool IsInitiallyExpandedInternal(TypeElementItem item)
		{
			return AreChildrenEquivalent(item, Root);
		}

		/// <summary>
		/// Collects every reported occurrence and sets a flag on the first one;
		/// CanHaveChildernInternal reads only the flag.
		/// </summary>
		private class FindResultConsumer : IFindResultConsumer
		{
			bool myFoundAccurence = false;
			ArrayList objects = new ArrayList();

			bool IFindResultConsumer.AddOccurrence(object item)
			{
				objects.Add(item);
				myFoundAccurence = true;
				return true;
			}

			object[] IFindResultConsumer.GetResults()
			{
				return objects.ToArray();
			}

			public bool FoundAccurence
			{
				get
				{
					return myFoundAccurence;
				}
			}
		}
	}
}
