/*
 * Walks a PSI file and tallies its references by the kind of resolve error each one reports.
 * ProcessFile first runs AllNonQualifiedReferencesResolver over the file, then VisitElement
 * traverses the tree. Every reference increments myReferenceCounter, and each recognized error
 * kind also increments its own counter.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class ResolveErrorFinder
	{
		/// <summary>
		/// All counters are static, so totals are shared across instances and keep growing across
		/// ProcessFile calls; nothing here resets them.
		/// </summary>
		private static int myReferenceCounter;
		
		private static int myUnresolvedReferenceCounter = 0;
		private static int myAccessRightsErrorCounter = 0;
		private static int myIncorrectInvocableUseErrorCounter = 0;
		private static int myParameterNumberErrorCounter = 0;
		private static int myParameterTypeErrorCounter = 0;
		private static int myReturnTypeErrorCounter = 0;
		private static int myNotInvocableErrorCounter = 0;
		private static int myStaticErrorCounter = 0;
		private static int myTypeOrNamespaceExpectedErrorCounter = 0;
		
		public void ProcessFile(IFile file)
		{
			// Null files are rejected by assertion before any work is done.
			Logger.Assert(file != null, "AllReferencesResolver.ProcessFile(IFile) does not expect null");
            
			AllNonQualifiedReferencesResolver resolver = new AllNonQualifiedReferencesResolver();
			resolver.ProcessFile(file);

            VisitElement(file);
		}
		
		/// <summary>
		/// Visits in post-order: non-token children first, then this element's own references. The
		/// cast assumes every non-token child is an IElement.
		/// </summary>
		private void VisitElement(IElement element)
		{
			ITreeNode thisNode = element.ToTreeNode();
			for(ITreeNode child = thisNode.FirstChild; child != null; child = child.NextSibling)
			{
				if (!(child is ITokenNode))
				{
					VisitElement((IElement) child);
				}
			}
            
			IReference[] references = element.GetReferences();
			foreach(IReference reference in references)
			{
				++myReferenceCounter;
				ResolveErrorType resolveError = reference.CheckResolveResult();
				// Result kinds with no case here add only to myReferenceCounter.
				switch (resolveError)
				{
                    case ResolveErrorType.ACCESS_RIGHTS:
						++myAccessRightsErrorCounter;
						break;
					case ResolveErrorType.INCORRECT_INVOCABLE_USE:
						++myIncorrectInvocableUseErrorCounter;
						break;
					case ResolveErrorType.INCORRECT_PARAMETER_NUMBER:
						++myParameterNumberErrorCounter;
						break;
					case ResolveErrorType.INCORRECT_PARAMETER_TYPE:
						++myParameterTypeErrorCounter;
						break;
					case ResolveErrorType.INCORRECT_RETURN_TYPE:
						++myReturnTypeErrorCounter;
						break;
					case ResolveErrorType.NOT_INVOCABLE:
						++myNotInvocableErrorCounter;
						break;
					case ResolveErrorType.NOT_RESOLVED:
						++myUnresolvedReferenceCounter;
						break;
					case ResolveErrorType.STATIC_PROBLEM:
						++myStaticErrorCounter;
						break;
					case ResolveErrorType.TYPE_OR_NAMESPACE_EXPECTED:
						++myTypeOrNamespaceExpectedErrorCounter;
						break;
				}
			}
		}
    }
}
