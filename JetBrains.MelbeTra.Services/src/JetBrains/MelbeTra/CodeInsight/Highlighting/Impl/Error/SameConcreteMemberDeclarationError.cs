/*
 * Reports a member declaration whose name is already used by another declaration. The tooltip
 * names the kind of the given element, and only the declaration's name is underlined. There are no
 * quick fixes.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class SameConcreteMemberDeclarationError : Error {
        private const string MESSAGE = "{0} with the same name is already declared";

		private readonly ITypeMemberDeclaration myDeclaration;
		private readonly IDeclaredElement myElement;
		private readonly string myMessage;

		public SameConcreteMemberDeclarationError(ITypeMemberDeclaration declaration, IDeclaredElement element) {
			myDeclaration = declaration;
			myElement = element;
			// The kind comes from the constructor argument, not the property, and is capitalized.
			// For example, if the kind presenter gives "method", the message reads "Method with
			// the same name is already declared".
			myMessage = string.Format(MESSAGE, StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(element)));
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The cast to ITypeMemberDeclarationNode must succeed for the name range to be read. A
            // node of another kind throws InvalidCastException at that point.
            get { return ((ITypeMemberDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
		}

		#region Public properties

		public ITypeMemberDeclaration Declaration {
			get { return myDeclaration; }
		}

		public IDeclaredElement Element {
			get { return myElement; }
		}

		public override HighlightInfoType Type {
			get { return HighlightInfoType.ERROR_UNDERLINED; }
		}

		#endregion
	}
}
