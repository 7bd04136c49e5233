/*
 * Reports a type member that cannot implement an interface member because its type differs from
 * the one the interface requires. The constructor stores the member, the interface, the expected
 * type and the type-usage node, then formats a five-part message from them. The underline covers
 * only the type usage. One quick fix, which changes the member's return type to the expected type,
 * is built on first read and cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error {
	internal class PropertyNotImplementAnotherReturnTypeError : Error {
		private const string MESSAGE =
			"{0} '{1}' cannot implement {2} from interface '{3}'. Type should be '{4}'.";

		private IQuickFix[] myQuickFixes;

        private readonly ITypeMember myDeclaredElement;
		private readonly IInterface myIface;
		private readonly IType myPropertyType;
        private readonly ITypeUsageNode myTypeUsage;
		private readonly string myMessage;

		public PropertyNotImplementAnotherReturnTypeError(ITypeMember declaredElement, IInterface iface, IType propertyType, ITypeUsageNode typeUsage) {
			myDeclaredElement = declaredElement;
			myIface = iface;
			myPropertyType = propertyType;
			myTypeUsage = typeUsage;
			// All four fields are set before formatting because the message reads them through
			// their properties. For example, if the kind presenter gives "property", the name is
			// Count, the interface is IFoo and the type is int, the message is "Property 'Count'
			// cannot implement property from interface 'IFoo'. Type should be 'int'." The kind is
			// capitalized only in the first slot.
			myMessage = string.Format(MESSAGE, 
				StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement)), 
				DeclaredElementPresenter.NAME_PRESENTER.Format(DeclaredElement),
				DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement),
				Iface.QualifiedName, 
				PropertyType.GetLongPresentableName());
		}

		protected override string ToolTip {
			get { return myMessage; }
		}

		public override WarningHighlightingKind WarningKind {
			get { return WarningHighlightingKind.NONE; }
		}

		public override TextRange OriginalRange {
            // The range is the written type, not the member name, so the underline points at what
            // must change.
            get { return TypeUsage.GetRange(); }
		}

		#region Public properties

        public ITypeMember DeclaredElement {
			get { return myDeclaredElement; }
		}

		public IInterface Iface {
			get { return myIface; }
		}

		public IType PropertyType {
			get { return myPropertyType; }
		}

		public ITypeUsageNode TypeUsage {
			get { return myTypeUsage; }
		}

		public override IQuickFix[] QuickFixes {
			get {
				if (myQuickFixes == null) {
					ArrayList actions = new ArrayList();
					// The fix receives the stored expected type, the same value shown in the
					// tooltip's last slot.
					IQuickFix quickFix = new FixReturnTypeFix(DeclaredElement, PropertyType);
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
