/*
 * Records every usage of a declared element when constructed, then searches again after an edit to
 * report which usages appeared and which disappeared. Both searches go through SearchReferences,
 * which runs a cancellable find-usages task in a progress window. The constructor must run before
 * the edit and TrackChanges after it.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

using PsiSearch = JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Services.Refactoring.Conflicts
{
	public class ReferenceTracker
	{
		private class ReferenceRecord
		{
			private IReference myReference;
			private IDeclaredElement myDeclaredElement;

			public IReference Reference
			{
				get{return myReference;}
			}

			public IDeclaredElement DeclaredElement
			{
				get{return myDeclaredElement;}
			}

			public ReferenceRecord(IReference reference, IDeclaredElement declaredElement)
			{
				myReference = reference;
				myDeclaredElement = declaredElement;
			}
		}

		/// <summary>
		/// One record per usage found by the constructor, in search order.
		/// </summary>
		private ReferenceTracker.ReferenceRecord[] myReferenceRecords;

		public ReferenceTracker(IDeclaredElement declaredElement)
		{
			IReference[] references = SearchReferences(declaredElement);

			myReferenceRecords = new ReferenceTracker.ReferenceRecord[references.Length];

			for (int i = 0; i < references.Length; i++)
			{
				IReference reference = references[i];
				// Resolve is called here, before any edit, so the record keeps the target the
				// reference had at construction time.
				myReferenceRecords[i] = new ReferenceRecord(reference, reference.Resolve());
			}
		}

		public ReferenceCheckResult TrackChanges(IDeclaredElement declaredElement)
		{
			IReference[] references = SearchReferences(declaredElement);

			// Starts as a copy of the recorded references. Each one the new search finds again is
			// removed, so what remains are usages that vanished. Contains and Remove compare with
			// Equals, and Remove drops only the first match.
			ArrayList oldReferences = new ArrayList();

			foreach(ReferenceRecord record in myReferenceRecords)
			{
				oldReferences.Add(record.Reference);
			}

			ArrayList nonResolveableReferences = new ArrayList();

			foreach(IReference reference in references)
			{
				if (oldReferences.Contains(reference))
				{
					oldReferences.Remove(reference);
				}
				else
				{
					// A usage that the first search did not return.
					nonResolveableReferences.Add(reference);
				}
			}

			// First array: usages new since construction; second: recorded usages that are no
			// longer found.
			return new ReferenceCheckResult(
				(IReference[])nonResolveableReferences.ToArray(typeof(IReference)),
				(IReference[])oldReferences.ToArray(typeof(IReference)));
		}

		private IReference[] SearchReferences(IDeclaredElement declaredElement)
		{
			PsiSearch.FindResultConsumer consumer = new JetBrains.MelbeTra.Psi.Search.FindResultConsumer();
			
			PsiSearch.SearchPattern searchPattern = PsiSearch.SearchPattern.FIND_USAGES;

			if (declaredElement is JetBrains.MelbeTra.Psi.IOverridableMember)
			{
				// Overridable members also count usages reached through their implementations.
				searchPattern |= JetBrains.MelbeTra.Psi.Search.SearchPattern.FIND_IMPLEMENTORS_USAGES;
			}

			ISolution solution = declaredElement.GetManager().Solution;

			PsiSearch.SearchAction searchAction =
				new JetBrains.MelbeTra.Psi.Search.SearchAction(
				JetBrains.MelbeTra.Psi.PsiManager.GetInstance(solution).Finder, declaredElement, consumer, searchPattern);

			using(ProgressWindow progress = new ProgressWindow(true))
			{
				bool canceled;
				progress.ExecuteTask(searchAction.Task, "Searching usages...", out canceled);
				if (canceled)
				{
					// A cancelled search aborts through an exception rather than returning a
					// partial list.
					throw new RefactoringCanceledException();
				}
			}

			object[] resultsObj = consumer.GetResults();
			
			IReference[] results = new IReference[resultsObj.Length];
			
			for (int i = 0; i < resultsObj.Length; i++)
			{
				// Each result is cast on its own, so a result that is not an IReference throws
				// InvalidCastException here.
				results[i] = (IReference) resultsObj[i];
			}

			return results;
		}
	}
}
