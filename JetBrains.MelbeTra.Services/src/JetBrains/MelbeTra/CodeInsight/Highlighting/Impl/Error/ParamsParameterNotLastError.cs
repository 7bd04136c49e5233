/*
 * Marks a 'params' parameter that is not the last in its list, with a fixed message and no quick
 * fixes. The range is taken from the whole parameter declaration.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class ParamsParameterNotLastError : Error {
		private const string MESSAGE = "A params parameter must be the last parameter in a formal parameter list";

		private readonly IParameterDeclaration myDeclaration;
		private readonly string myMessage;

		public ParamsParameterNotLastError(IParameterDeclaration declaration) {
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
            // The declaration's tree-node range is used as is, so the entire parameter is marked.
            get { return Declaration.ToTreeNode().GetRange(); }
		}

		#region Public properties

		public IParameterDeclaration Declaration {
			get { return myDeclaration; }
		}

		/// <summary>
		/// This returns ERROR, while the other parameter-modifier errors shown here return
		/// ERROR_UNDERLINED.
		/// </summary>
		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR; }
		}

		#endregion
	}
}
