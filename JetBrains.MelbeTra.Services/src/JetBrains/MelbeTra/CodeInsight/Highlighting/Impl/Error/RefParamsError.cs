/*
 * Marks a parameter declared with both 'params' and 'ref', with a fixed message and no quick
 * fixes. The underline is the full parameter declaration, read when requested.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class RefParamsError : Error {
		private const string MESSAGE = "Parameter cannot have both 'params' and 'ref' modifiers";

		private readonly IParameterDeclaration myParameter;
		private readonly string myMessage;

		public RefParamsError(IParameterDeclaration parameter) {
			myParameter = parameter;
			myMessage = string.Format(MESSAGE);
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The whole declaration's tree-node range is marked, not just the ref keyword.
            get { return Parameter.ToTreeNode().GetRange(); }
		}

		#region Public properties

		public IParameterDeclaration Parameter {
			get { return myParameter; }
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
