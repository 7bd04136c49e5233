/*
 * Reports a return statement that has no value where one is required. Only the 'return' keyword is
 * underlined. The single candidate fix, which makes the return type void, is built from the
 * statement on first read and cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ReturnValueMissedError : Error {
		private const string MESSAGE = "Return value is missing";

		private IQuickFix[] myQuickFixes;
		private readonly IReturnStatement myReturnStatement;
		private readonly string myMessage;

		public ReturnValueMissedError(IReturnStatement returnStatement) {
			myReturnStatement = returnStatement;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
			// The tree node is cast to IReturnStatementNode to reach its keyword. A node of any
			// other kind throws InvalidCastException when the range is read.
			get { return ((IReturnStatementNode) ReturnStatement.ToTreeNode()).ReturnKeyword.GetRange(); }
		}

		#region Public properties

		public IReturnStatement ReturnStatement {
			get { return myReturnStatement; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// The fix is built from the return statement, not from the enclosing
					// declaration, and decides for itself whether it applies.
					IQuickFix quickFix = new MakeVoidFix(ReturnStatement);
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
