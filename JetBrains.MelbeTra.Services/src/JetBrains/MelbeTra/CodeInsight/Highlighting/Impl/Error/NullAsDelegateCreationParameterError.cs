/*
 * Marks an expression with the fixed message "Null as delegate creation parameter" and underlines
 * the whole expression. The expression is only stored at construction and is turned into a range
 * on demand.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class NullAsDelegateCreationParameterError : Error {
		private const string MESSAGE = "Null as delegate creation parameter";

		private readonly IExpression myExpression;
		private readonly string myMessage;

		public NullAsDelegateCreationParameterError(IExpression expression) {
			myExpression = expression;
			// The format string has no placeholders, so the stored message is identical to
			// MESSAGE.
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The expression is converted to its tree node to get a range, so the underline covers
            // the full expression as written.
            get { return Expression.ToTreeNode().GetRange(); }
		}

		#region Public properties

		public IExpression Expression {
			get { return myExpression; }
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
