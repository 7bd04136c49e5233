/*
 * Reports an assignment whose target is read-only. It stores the destination expression, which
 * gives the underlined range, and the declared element it refers to, which feeds the fixes. On
 * first read, three candidate fixes are built from the element: make it non-readonly, add a
 * property setter, and add an indexer setter. Each is kept only if it reports itself available.
 * The result, possibly empty, is cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ReadonlyAssignmentTargetError : Error {
		private const string MESSAGE = "Readonly member cannot be used as an assignment target";

		private IQuickFix[] myQuickFixes;
		private readonly IExpression myDestination;
		private readonly IDeclaredElement myElement;
		private readonly string myMessage;

		public ReadonlyAssignmentTargetError(IExpression destination, IDeclaredElement element) {
			myDestination = destination;
			myElement = element;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The underline spans the whole destination expression, as converted to its tree node.
            get { return Destination.ToTreeNode().GetRange(); }
		}

		#region Public properties

		public IExpression Destination {
			get { return myDestination; }
		}

		public IDeclaredElement Element {
			get { return myElement; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// All three candidates get the same element and each decides for itself
					// whether it applies, so any subset, including none, can end up in the array,
					// in this order.
					IQuickFix quickFix = new MakeNonReadonlyFix(Element);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new AddPropertySetAccessorFix(Element);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new AddIndexerSetAccessorFix(Element);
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
