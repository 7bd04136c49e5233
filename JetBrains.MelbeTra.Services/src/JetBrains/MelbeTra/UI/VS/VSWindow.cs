/*
 * Wraps an EnvDTE window and answers data requests by string id: the current solution, the
 * selected project item or items, a declared element named by the window's Keyword context
 * attribute, and a screen point. Ids it does not know give null. The subclasses add only
 * constructors, and VSTextWindow wraps its text window's parent.
 */
using System;
using System.Drawing;
using System.Collections;
using VsConst = EnvDTE.Constants;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using DTE = EnvDTE;
using JetBrains.MelbeTra.ProjectModel.VS;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.UI.VS
{
	/// <summary>
	/// Implements IWindow in VS. 
	/// </summary>
	internal class VSWindow : IWindow, System.Windows.Forms.IWin32Window, IDataProvider
	{
		protected DTE.Window myWindow;
		/// <summary>
		/// DTE collections count from 1, so the loop runs from 1 through Count. A selected project
		/// node yields its project; otherwise a selected item inside a project yields that item.
		/// Entries that yield neither are left out, and an empty selection gives an empty array.
		/// </summary>
		protected IProjectItem[] GetSelectedItems()
		{
			DTE.SelectedItems items = VSConnectivity.ApplicationObject.SelectedItems;
			ArrayList projectItems = new ArrayList();
			for (int i = 1; i <= items.Count; ++i)
			{
				DTE.SelectedItem item = null;
				// Each COM access is guarded on its own, so a failing entry is skipped instead of
				// ending the loop.
				try
				{
					item = items.Item(i);
				}
				catch
				{               
				}
				if (item != null)
				{
					DTE.Project vsProject = null;
					DTE.ProjectItem vsProjectItem = null;
					try
					{
						vsProject = item.Project; // from project in tree
					}
					catch
					{
					}
					try
					{
						vsProjectItem = item.ProjectItem; // from item inside project
					}
					catch
					{
					}

					if (vsProject != null)
						projectItems.Add(VSProjectManager.GetProjectItemByVSProjectItem(vsProject));
					else if (vsProjectItem != null)
						projectItems.Add(VSProjectManager.GetProjectItemByVSProjectItem(vsProjectItem));
				}
			}

			return (IProjectItem[])projectItems.ToArray(typeof(IProjectItem));
		}			
		public VSWindow(DTE.Window window)
		{
			myWindow = window;
		}

		public virtual object GetData(string dataID)
		{
			if (dataID.Equals("solution"))
			{
				return Shell.Shell.Instance.ProjectManager.GetCurrentSolution();
			}
			
			if (dataID.Equals("projectItem"))
			{
				IProjectItem[] items = GetSelectedItems();
				// With zero or several items selected this falls through, no later branch matches,
				// and null is returned.
				if (items.Length == 1)
					return items[0];
			}

			if (dataID.Equals("projectItems"))	
			{
				return GetSelectedItems();
			}

			if (dataID.Equals("psiDeclaredElement") || dataID.Equals("psiTypeMember"))
			{
				string declRefText = null;
				DTE.ContextAttributes contextAttributes;
				try
				{
					contextAttributes = myWindow.ContextAttributes;
				}
				catch(Exception)
				{
					contextAttributes = null;
				}

				// Only the first value of the first attribute named Keyword is used. A non-string
				// value leaves declRefText null, and the method then returns null.
				if (contextAttributes != null)
				{
					foreach (DTE.ContextAttribute attribute in contextAttributes)
					{
						if (attribute.Name == "Keyword")
						{
							object[] values = (object[])attribute.Values;
							declRefText = values[0] as string;
							break;
						}
					}
				}

				if (declRefText != null)
				{
					return Actions.DataContextUtil.GetDeclaredElement(Shell.Shell.Instance.ProjectManager.GetCurrentSolution(), declRefText);
				}
			}
			if (dataID.Equals("screenPoint"))
			{
				// A window without a native handle falls back to the caret's screen position.
				// Otherwise the window's center is used: bounds at 100,50 sized 400x300 give
				// (300,200), with halves truncated.
				if (Handle == IntPtr.Zero)
					return Helpers.GetCaretScreenPosition();
				else
				{
					Rectangle bounds = Bounds;
					return new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				}
			}
			
			return null;
		}

		/// <summary>
		/// This one property satisfies both IWindow and IWin32Window, so the window can act as a
		/// WinForms owner. DTE supplies the handle as an int.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return (IntPtr)myWindow.HWnd;
			}
		}
	

		public Rectangle Bounds
		{
			get
			{
				return Helpers.GetWindowRect(Handle);
			}
		}
	}
	
	/// <summary>
	/// Implements IWindow for TextWindow VS object
	/// </summary>
	internal class VSTextWindow : VSWindow, IDataProvider
	{
		private DTE.TextWindow myTextWindow;

		/// <summary>
		/// The text window's Parent goes to the base, so handle, bounds and data come from the
		/// enclosing window. The text window itself is only stored.
		/// </summary>
		public VSTextWindow(DTE.TextWindow textWindow) : base(textWindow.Parent)
		{
			myTextWindow = textWindow;
		}
	}

	/// <summary>
	/// Implements IWindow for SolutionExplorer
	/// </summary>
	internal class VSSolutionExplorerWindow : VSWindow, IDataProvider
	{
		public VSSolutionExplorerWindow(DTE.Window window) : base(window)
		{
		}
	}

	/// <summary>
	/// ClassViewWindow implementation of IWindow
	/// </summary>
	internal class VSClassViewWindow : VSWindow
	{
		public VSClassViewWindow(DTE.Window window) : base(window)
		{
		}
	}

	/// <summary>
	/// ObjectBrowserWindow implementation of IWindow
	/// </summary>
	internal class VSObjectBrowserWindow : VSWindow
	{
		public VSObjectBrowserWindow(DTE.Window window) : base(window)
		{
		}
	}
}
