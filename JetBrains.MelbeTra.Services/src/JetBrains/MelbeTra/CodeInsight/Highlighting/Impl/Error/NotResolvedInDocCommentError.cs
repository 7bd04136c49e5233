/*
 * Reports an unresolved reference inside a documentation comment. It uses the same "Cannot resolve
 * symbol" text as the ordinary unresolved-reference error, but it is classed with the DOC_COMMENT
 * warning kind and the STRICT_WARNING type. Its only candidate quick fix is a type import, built
 * on first read and cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class NotResolvedInDocCommentError : Error {
		private const string MESSAGE = "Cannot resolve symbol '{0}'";

		private IQuickFix[] myQuickFixes;
		private readonly IDocCommentReference myReference;
		private readonly string myMessage;

		public NotResolvedInDocCommentError(IDocCommentReference reference) {
			myReference = reference;
			// The name is read through the Reference property, which works only because the field
			// is set on the previous line.
			myMessage = string.Format(MESSAGE, Reference.GetName());
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.DOC_COMMENT; }
		}

		public override TextRange OriginalRange {
			get { return Reference.GetRange(); }
		}

		#region Public properties

		public IDocCommentReference Reference {
			get { return myReference; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				// An empty array from an unavailable import is cached as well, so availability is
				// checked only once.
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					IQuickFix quickFix = new ImportTypeQuickFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					myQuickFixes = (IQuickFix[]) actions.ToArray(typeof(IQuickFix));
				}
				return myQuickFixes;
			}
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.STRICT_WARNING; }
		}

		#endregion
	}
}
