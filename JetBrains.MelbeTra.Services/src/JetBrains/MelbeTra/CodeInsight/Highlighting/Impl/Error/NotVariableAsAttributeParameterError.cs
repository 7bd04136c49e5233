/*
 * Marks a reference with the fixed message "Field or property name is expected" and underlines the
 * reference's text range. It offers no quick fixes of its own, and it reads nothing from the
 * reference until OriginalRange is requested.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class NotVariableAsAttributeParameterError : Error {
		private const string MESSAGE = "Field or property name is expected";

		private readonly IReference myReference;
		private readonly string myMessage;

		public NotVariableAsAttributeParameterError(IReference reference) {
			myReference = reference;
			// With no arguments, string.Format returns MESSAGE unchanged because the text contains
			// no braces. Any brace added to the text would have to be doubled.
			myMessage = string.Format(MESSAGE);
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

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
