/*
 * Marks a 'params' parameter that is also declared ref or out, with a fixed message and no quick
 * fixes. Unlike its siblings, it takes the range to mark from the caller instead of deriving it
 * from the declaration.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class RefOrOutForParamsParameterError : Error {
		private const string MESSAGE = "The params parameter cannot be declared as ref or out";

		private readonly IParameterDeclaration myDeclaration;
		private readonly TextRange myKindPlusParamsKeywordsRange;

		private readonly string myMessage;

		public RefOrOutForParamsParameterError(IParameterDeclaration declaration, TextRange kindPlusParamsKeywordsRange) {
			myDeclaration = declaration;
			myKindPlusParamsKeywordsRange = kindPlusParamsKeywordsRange;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
			// The range is returned exactly as passed to the constructor. The caller is
			// responsible for its bounds, and nothing here checks them against the declaration.
			get { return KindPlusParamsKeywordsRange; }
		}

		#region Public properties

		public IParameterDeclaration Declaration {
			get { return myDeclaration; }
		}

		public TextRange KindPlusParamsKeywordsRange {
			get { return myKindPlusParamsKeywordsRange; }
		}

		public override HighlightInfoType Type {
			// This returns ERROR rather than ERROR_UNDERLINED.
			get { return HighlightInfoType.ERROR; }
		}

		#endregion
	}
}
