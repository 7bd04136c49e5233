/*
 * Takes a snapshot of the IDE data context when it is constructed. It reads the solution, editor,
 * text control, project elements, popup context, declared element, type member and reference once,
 * and exposes them as read-only properties so that macro code works with the state current at that
 * moment.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor.CodeStructure {
	public class MacrosContext {
		ISolution mySolution;
		IEditor myEditor;
		ITextControl myTextControl;
		IPopupWindowContext myPopupWindowContext;
		IProjectModelElement myProjectModelElement;
		IProjectModelElement[] myProjectModelElements;
		IDeclaredElement myDeclaredElement;
		IDeclaredElement myTypeOrTypeMember;
		IReference myReference;

		public MacrosContext(IDataContext context) {
			// Each GetData result is cast directly: a missing entry stays null, while a value of
			// another type throws InvalidCastException and stops construction.
			mySolution = (ISolution)context.GetData(JetBrains.MelbeTra.DataConstants.SOLUTION);
			myEditor = (IEditor)context.GetData(JetBrains.MelbeTra.DataConstants.EDITOR);
			myTextControl = (ITextControl)context.GetData(JetBrains.MelbeTra.DataConstants.TEXT_CONTROL);
			myProjectModelElement = (IProjectModelElement)context.GetData(JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENT);
			myProjectModelElements = (IProjectModelElement[])context.GetData(JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENTS);
			myPopupWindowContext = (IPopupWindowContext)context.GetData(JetBrains.MelbeTra.DataConstants.POPUP_WINDOW_CONTEXT);
			myDeclaredElement = (IDeclaredElement)context.GetData(JetBrains.MelbeTra.DataConstants.DECLARED_ELEMENT);
			// Both this field and myDeclaredElement are IDeclaredElement, but they are filled from
			// different data keys.
			myTypeOrTypeMember = (IDeclaredElement) context.GetData(JetBrains.MelbeTra.DataConstants.TYPE_OR_TYPE_MEMBER);
			myReference = (IReference)context.GetData(JetBrains.MelbeTra.DataConstants.REFERENCE);
		}

		/// <summary>
		/// The properties return the captured values; later changes in the IDE are not seen, so a
		/// new context must be built to get fresh data.
		/// </summary>
		public ISolution Solution {
			get {
				return mySolution;
			}
		}

		public IEditor Editor {
			get {
				return myEditor;
			}
		}

		public ITextControl TextControl {
			get {
				return myTextControl;
			}
		}

		public IProjectModelElement ProjectModelElement {
			get {
				return myProjectModelElement;
			}
		}

		/// <summary>
		/// Returns the stored array itself, so callers share it with this context.
		/// </summary>
		public IProjectModelElement[] ProjectModelElements {
			get {
				return myProjectModelElements;
			}
		}

		public IDeclaredElement DeclaredElement {
			get {
				return myDeclaredElement;
			}
		}

		public IDeclaredElement TypeOrTypeMember {
			get {
				return myTypeOrTypeMember;
			}
		}

		public IReference Reference {
			get {
				return myReference;
			}
		}

		public IPopupWindowContext PopupWindowContext {
			get {
				return myPopupWindowContext;
			}
		}
	}
}
