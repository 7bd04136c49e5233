/*
 * Reports a return statement that returns a value where the return type is void. The underline
 * covers the returned value only. On first read, two candidate fixes are tried in order, removing
 * the returned value and changing the return type. Those that are available are cached as the fix
 * list.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ReturnTypeIsVoidError : Error {
		private const string MESSAGE = "Return type is 'void'";

		private IQuickFix[] myQuickFixes;
		private readonly IReturnStatement myReturnStatement;
		private readonly string myMessage;

		public ReturnTypeIsVoidError(IReturnStatement returnStatement) {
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
			// This reads the statement's Value, so it requires a return statement that has a
			// value. The 'return' keyword and the semicolon stay outside the range.
			get { return ReturnStatement.Value.ToTreeNode().GetRange(); }
		}

		#region Public properties

		public IReturnStatement ReturnStatement {
			get { return myReturnStatement; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// Removal is checked first, so when both fixes apply it comes first in the
					// array.
					IQuickFix quickFix = new RemoveReturnValueFix(ReturnStatement);
					if (quickFix.IsAvailable()) {
						actions.Add(quickFix);
					}
					quickFix = new ChangeTypeInReturnFix(ReturnStatement);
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
