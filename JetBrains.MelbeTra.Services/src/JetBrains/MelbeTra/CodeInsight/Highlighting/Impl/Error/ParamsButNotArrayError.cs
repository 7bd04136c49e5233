/*
 * Marks a 'params' parameter whose type is not an array, with a fixed message and no quick fixes.
 * The underline spans the parameter declaration taken from the tree.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ParamsButNotArrayError : Error {
		private const string MESSAGE = "Parameter with 'params' modifier must have an array type";

		private readonly IParameterDeclaration myParameter;
		private readonly string myMessage;

		public ParamsButNotArrayError(IParameterDeclaration parameter) {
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
            // The range covers the whole parameter declaration, so the offending type and the name
            // are underlined together.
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
