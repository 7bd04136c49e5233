/*
 * Reports a read of an indexer that has no getter. The underline covers the reference, and the
 * tooltip names the indexer as formatted by the indexer presenter. One quick fix, which adds a get
 * accessor, is made from the indexer itself, offered if available, and cached after the first
 * read.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ReadAccessToIndexerWithoutGetterError : Error {
		private const string MESSAGE = "Indexer '{0}' has no getter";

		private IQuickFix[] myQuickFixes;
		private readonly IReference myReference;
		private readonly IIndexer myIndexer;
		private readonly string myMessage;

		public ReadAccessToIndexerWithoutGetterError(IReference reference, IIndexer indexer) {
			myReference = reference;
			myIndexer = indexer;
			// The name comes from formatting the indexer, not from the reference text as in the
			// property variant. Indexer must therefore be set before this line.
			myMessage = string.Format(MESSAGE, ErrorUtil.INDEXER_PRESENTER.Format(Indexer));
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
			get { return Reference.GetRange(); }
		}

		#region Public properties

		public IReference Reference {
			get { return myReference; }
		}

		public IIndexer Indexer {
			get { return myIndexer; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// The fix targets the indexer declaration rather than the reference, so it
					// acts on the indexer's declaration and not at the read site.
					IQuickFix quickFix = new AddIndexerGetAccessorFix(Indexer);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					myQuickFixes = (IQuickFix[]) actions.ToArray(typeof(IQuickFix));
				}
				return myQuickFixes;
			}
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
