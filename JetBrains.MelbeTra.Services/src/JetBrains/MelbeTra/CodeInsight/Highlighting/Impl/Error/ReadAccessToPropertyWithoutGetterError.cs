/*
 * Reports a read of a property that has no getter. The tooltip names the property by the
 * reference's text, and the underline covers the reference's range. One quick fix, which adds a
 * get accessor, is built from the property on first read and then cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ReadAccessToPropertyWithoutGetterError : Error {
		private const string MESSAGE = "Property '{0}' has no getter";

		private IQuickFix[] myQuickFixes;
		private readonly IReference myReference;
		private readonly IProperty myProperty;
		private readonly string myMessage;

		public ReadAccessToPropertyWithoutGetterError(IReference reference, IProperty property) {
			myReference = reference;
			myProperty = property;
			// The name shown is the reference's name at construction, read through the Reference
			// property, so myReference must be assigned first.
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

		public IProperty Property {
			get { return myProperty; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// The fix is built from the property, not the reference, so it acts on the
					// property itself while the underline stays at the read site.
					IQuickFix quickFix = new AddPropertyGetAccessorFix(Property);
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
