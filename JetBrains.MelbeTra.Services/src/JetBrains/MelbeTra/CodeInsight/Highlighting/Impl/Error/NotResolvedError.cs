/*
 * Reports a reference that did not resolve: the tooltip reads "Cannot resolve symbol" with the
 * reference's name, and the mark covers the reference's own text range. The message is built once
 * in the constructor. The quick-fix list is built on the first read of QuickFixes from eleven
 * candidate fixes, each made from the same reference and kept only if it reports itself available.
 * The list is then cached, so later reads return the same array without asking the candidates
 * again.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class NotResolvedError : Error {
		private const string MESSAGE = "Cannot resolve symbol '{0}'";

		private IQuickFix[] myQuickFixes;

		private readonly IReference myReference;
		private readonly string myMessage;

		public NotResolvedError(IReference reference) {
			myReference = reference;
			// This reads the Reference property, so myReference must already be assigned on the
			// line above. The name is captured here, so the tooltip keeps this text for the life
			// of the object.
			myMessage = string.Format(MESSAGE, Reference.GetName());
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

		public override IQuickFix[] QuickFixes {
			get {
				// Null means the list has not been built yet. When no candidate is available, the
				// result is an empty array, which is not null, so it is cached too and IsAvailable
				// is asked only on the first read.
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					IQuickFix quickFix = new ImportTypeQuickFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateMethodFromUsageFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateMethodForDelegateFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateClassFromNewFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateNestedClassFromNewFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new RenameWrongRefFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new RenameLocalWrongRefFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreatePropertyFromUsageFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateGetSetPropertyFromUsageFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateFieldFromUsageFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new CreateLocalVarFromUsageFix(Reference);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					// The array keeps the order of the checks above, from type import first to
					// local-variable creation last.
					myQuickFixes = (IQuickFix[]) actions.ToArray(typeof(IQuickFix));
				}
				return myQuickFixes;
			}
		}

		/// <summary>
		/// This returns true here, while the doc-comment variant does not override this member, so
		/// its value there comes from the base class.
		/// </summary>
		public override bool CanHavePopupQuickFixes {
			get { return true; }
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR; }
		}

		#endregion
	}
}
