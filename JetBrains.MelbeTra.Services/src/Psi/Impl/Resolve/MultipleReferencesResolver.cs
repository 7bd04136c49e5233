/*
 * Resolves a batch of references from one file in a single resolver pass and stores each outcome
 * in the file's resolve cache. The constructor maps every reference to a target element and
 * collects the scope-bearing ancestors of those targets. The base Resolver walk is then limited to
 * those scopes through ScopeShouldBeVisited. VisitElement resolves the unqualified references of
 * each target it meets, and ProcessingIsFinished ends the walk once every target has been visited.
 */
using System;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

using HashSet = JetBrains.MelbeTra.Util.HashSet;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class MultipleReferencesResolver : Resolver
	{
		IReference[] myRefs;
		ResolveCache myCache;

		HashSet myTargetElementsSet;
		HashSet myScopeHashset = new HashSet();

		int myVisitedTargetsCount = 0;

		/// <summary> Init resolver.</summary>
		/// <param name="file">file, which should be resolved.</param>
		/// <param name="refs">references to resolve - should be references of <code>file</code>.
		/// All references should be in one scope. </param>
		public MultipleReferencesResolver(IFile file, IReference[] refs)
		{
			myRefs = refs;
			// The cache is selected by file.IsPhysical(), so physical and non-physical files are
			// looked up in separate caches.
			myCache = ((PsiManagerImpl)file.GetManager()).ResolveCache(file.IsPhysical());
			myTargetElementsSet = new HashSet();

			foreach (IReference reference in refs)
			{
				IElement element = ElementByReference(reference);
				if (element != null)
				{
					Logger.Assert(element.GetContainingFile() == file);
					myTargetElementsSet.Add(element);
					FillScopeHashset(element);
				}
			}
		}

		private static IElement ElementByReference(IReference reference)
		{
			// Follows the qualifier chain to its leftmost part: for a.b.c the reference c leads
			// through b to a, whose element is returned. Non-qualifiable references and other
			// qualifier kinds give null, and the constructor then skips them.
			IQualifiableReference qualifiableReference = reference as IQualifiableReference;
			if (qualifiableReference == null)
				return null;

			IQualifier qualifier = qualifiableReference.GetQualifier();
			if (qualifier == null)
				return qualifiableReference.GetElement();

			if (qualifier is IReferenceExpression)
				return ElementByReference(((IReferenceExpression)qualifier).Reference);

			if (qualifier is IReferenceName)
				return ElementByReference(((IReferenceName)qualifier).Reference);

			return null;
		}

		private void FillScopeHashset(IElement element)
		{
			ITreeNode node = element.ToTreeNode().Parent;
			while (node != null)
			{
				IScope scope = node.ToElement() as IScope;
				if (scope != null)
					myScopeHashset.Add(node);
				node = node.Parent;
			}
		}

		protected override void VisitElement(IElement element)
		{
			if (myTargetElementsSet.Contains(element))
			{
				myVisitedTargetsCount++;

				ISymbolTable symTable;
				IResolveResult result;
				foreach (IReference reference in element.GetReferences())
				{
					// Qualified references are left out, and only references not yet in the cache
					// are resolved.
					if (reference is IQualifiableReference)
						if (! ((IQualifiableReference)reference).IsQualified())
							if (myCache[reference] == null)
							{
								// An internal reference may supply its own view of the current
								// symbols, and it receives the resolve error afterwards.
								symTable = reference is IInternalReference ?
									((IInternalReference)reference).AdaptedSymbolTable(Symbols) :
									Symbols;

								result = ((IQualifiableReference)reference).Resolve(symTable, AccessContext);

								if (reference is IInternalReference)
									((IInternalReference)reference).SetResolveError(result.ErrorType);

								myCache[reference] = result.DeclaredElement;
							}
				}
			}
		}

		protected override bool ScopeShouldBeVisited(IScope scope)
		{
			return myScopeHashset.Contains(scope);
		}

		public override bool ProcessingIsFinished
		{
			get { return myVisitedTargetsCount == myTargetElementsSet.Count; }
		}
	}
}
