/*
 * Marks a parameter declaration that carries both 'params' and 'out', with a fixed message and no
 * quick fixes. The underline is taken from the declaration when OriginalRange is read.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class OutParamsError : Error {
		private const string MESSAGE = "Parameter cannot have both 'params' and 'out' modifiers";

		private readonly IParameterDeclaration myParameter;
		private readonly string myMessage;

		public OutParamsError(IParameterDeclaration parameter) {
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
            // The range is the whole parameter declaration, including its type and name, not just
            // the two conflicting modifiers.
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
