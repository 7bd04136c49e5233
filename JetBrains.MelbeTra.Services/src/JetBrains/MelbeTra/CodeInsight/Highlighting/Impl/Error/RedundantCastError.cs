/*
 * Reports a type cast as redundant. The range is built from the cast's two parentheses, and the
 * result is classed as DEADCODE with the REDUNDANT_CAST warning kind. One quick fix, which removes
 * the cast, is built from the cast node on first read and cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class RedundantCastError : Error {
		private const string MESSAGE = "Type cast is redundant";

		private IQuickFix[] myQuickFixes;
		private readonly ICastExpressionNode myNode;
		private readonly string myMessage;

		public RedundantCastError(ICastExpressionNode node) {
			myNode = node;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.REDUNDANT_CAST; }
		}

		public override TextRange OriginalRange {
			// The range runs from the start of the opening parenthesis to the end of the closing
			// one. For (int)x it covers "(int)" but not x, so only the cast itself is greyed out.
			get { return new TextRange(Node.LPar.GetRange().StartOffset, Node.RPar.GetRange().EndOffset); }
		}

		#region Public properties

		public ICastExpressionNode Node {
			get { return myNode; }
		}

        public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					IQuickFix quickFix = new RemoveCastFix(Node);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					myQuickFixes = (IQuickFix[]) actions.ToArray(typeof(IQuickFix));
				}
				return myQuickFixes;
			}
		}

		public override HighlightInfoType Type {
			// This returns DEADCODE rather than an error type, so the cast is shown as removable
			// code rather than as a fault.
			get { return HighlightInfoType.DEADCODE; }
		}

		#endregion
	}
}
