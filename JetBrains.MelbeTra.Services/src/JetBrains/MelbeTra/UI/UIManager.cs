/*
 * An abstract shell component for the UI services: forms, tool windows, opening documents, the
 * lookup, quick-fix and find windows, focus and main window, popup menus, form placement, tooltips
 * and tips, and window lifecycle events. Callers reach the concrete subclass through Instance, and
 * that subclass must supply every abstract member, including the shell startup and init hooks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.IDE.Search.FindResults;

namespace JetBrains.MelbeTra.UI
{
	public abstract class UIManager : IShellComponent
	{		
		/// <summary>
		/// Looks the component up on every read, without caching. Unlike
		/// StringCapitalizer.GetInstance it does not check Shell.Instance for null, so the shell
		/// must already exist.
		/// </summary>
		public static UIManager Instance { get { return (UIManager)((IComponentContainer)Shell.Shell.Instance).GetComponent(typeof(UIManager)); } }

		public abstract Form   GetForm(Type formType);
		public abstract Form   GetForm(Type formType, params object[] args);
		public abstract void   SetWaitCursor();
		public abstract IToolWindow GetToolWindow(string name);
		public abstract bool IsApplicationActive {
			get  ;			
		}

		public abstract bool OpenDocumentWindow(string fullFileName);

		public abstract ILookupWindowManager LookupWindowManager {
			get  ;			
		}		
		
		public abstract IQuickFixUI QuickFixUI {
			get  ;			
		}

		public abstract IFindWindowsManager FindWindowsManager {
			get  ;			
		}
		
		public abstract IToolWindow FindResultsToolWindow {
			get  ;
		}

		public abstract event WindowEventHandler WindowActivated;
		public abstract event WindowEventHandler WindowCreated;

		public abstract event WindowEventHandler WindowDestroyed;
		public abstract event WindowEventHandler WindowGotFocus;
		
		public abstract IWindow GetFocusedWindow();
		public abstract IWindow GetMainWindow();
		public abstract void ShowPopupMenu(string menuID, Point point);
		public abstract void CenterMainWindow(Form form);
		public abstract void TopLeftCorner(Form form);

		public abstract Rectangle WorkingArea {
			get  ;
		}
		
		public abstract ITipWindow ShowToolTip(RichText text, IEditor editor, Point screenPoint, RelativeToolTipPosition position);
		public abstract void ShowTips(bool onStartup);

		/// <summary>
		/// A virtual no-op, so subclasses override it only when they hold resources.
		/// </summary>
		public virtual void Dispose()
		{
		}

		#region IShellComponent implementation

		public abstract void OnShellStartup(); 
		public abstract void Init();
		#endregion
	}
}
