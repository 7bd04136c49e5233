/*
 * Marks a type-member declaration that needs the 'override' keyword, with a fixed message. Only
 * the member's name is underlined, not the whole declaration.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class OverrideKeywordIsMissingError : Error {
		private const string MESSAGE = "Keyword 'override' is missing";

		private readonly ITypeMemberDeclaration myDeclaration;
		private readonly string myMessage;

		public OverrideKeywordIsMissingError(ITypeMemberDeclaration declaration) {
			myDeclaration = declaration;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The tree node is cast to IDeclarationNode to get the name range. A node that does
            // not implement that interface throws InvalidCastException when the range is read, not
            // when the error is constructed.
            get { return ((IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
		}

		#region Public properties

		public ITypeMemberDeclaration Declaration {
			get { return myDeclaration; }
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
