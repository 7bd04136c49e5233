/*
 * Immutable outcome of a resolve: the declared element if there is one, an error type, and the
 * candidates considered.
 */
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class ResolveResult : IResolveResult
	{
		private readonly IDeclaredElement myDeclaredElement;
		private readonly ResolveErrorType myErrorType;
        private readonly IDeclaredElementInfo[] myCandidates;

		/// <summary>
		/// Shared not-resolved result with no element and the empty candidates array.
		/// </summary>
		internal static readonly IResolveResult EMPTY = new ResolveResult(null, ResolveErrorType.NOT_RESOLVED);

		internal ResolveResult(IDeclaredElement element, ResolveErrorType errorType, IDeclaredElementInfo[] candidates)
		{
			myDeclaredElement = element;
			myErrorType = errorType;
			myCandidates = candidates;
		}

		/// <summary>
		/// The two-argument form fills Candidates with the shared empty array, so callers get an
		/// empty array rather than null.
		/// </summary>
		internal ResolveResult(IDeclaredElement element, ResolveErrorType errorType) : this(element, errorType, EmptyArray.DECLARED_ELEMENT_INFO)
		{
		}

		public IDeclaredElement DeclaredElement
		{
			get
			{
				return myDeclaredElement;
			}
		}

		public ResolveErrorType ErrorType
		{
			get { return myErrorType; }
		}

		public IDeclaredElementInfo[] Candidates
		{
			get { return myCandidates; }
		}
	}
}
