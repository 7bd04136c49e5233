/*
 * Gives tabs a caption that answers context-menu queries with the menu id TabMenu, plus three
 * handlers for that menu. The handlers close the clicked tab, every other tab, or all tabs. Each
 * handler finds the clicked caption by asking the data context for the context-menu data constant,
 * which MyTabCaption answers with itself. Pages whose MayClosed is false are never removed.
 */
using System.Drawing;
using JetBrains.MelbeTra.TabControl;
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.dotTrace.Controls.PageManager
{
	internal class MyTabCaption: TabCaptionWithImage, IDataProvider, IContextMenuProvider
	{
		public readonly TabPageControlBase TabPage;

		public MyTabCaption(TabPageControlBase tabPage, Image image, string text, bool isHorizontal): base(tabPage, image, text, isHorizontal)
		{
			TabPage = tabPage;
		}

		/// <summary>
		/// Only the context-menu constant is answered, and it returns this caption so the handlers
		/// below can reach its page; any other constant gives null.
		/// </summary>
		public object GetData(IDataConstant dataConstant)
		{
			if(dataConstant == ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT)
				return this;
			return null;
		}

		#region IContextMenuProvider Members

		public string GetContextMenuId(Point mousePosition)
		{
			return "TabMenu";
		}

		/// <summary>
		/// The menu position comes back empty, and the id is the same as for the mouse-position
		/// overload.
		/// </summary>
		public string GetContextMenuId(out Point menuPosition)
		{
			menuPosition = Point.Empty;
			return "TabMenu";
		}

		#endregion
	}

	[ActionHandler("TabCloseThis")]
	public class MyTabCaptionCloseThisAction: IActionHandler
	{
		#region IActionHandler Members

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			// The action is enabled only when a caption was found and its page allows closing.
			return tab != null && tab.TabPage.MayClosed;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			if (tab.TabPage.MayClosed) tab.TabPage.TabPageCollection.Remove(tab.TabPage);
		}

		#endregion
	}

	[ActionHandler("TabCloseAllButThis")]
	public class MyTabCaptionCloseAllButThisAction: IActionHandler
	{
		#region IActionHandler Members

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			if (tab == null) return false;
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			TabPageCollection tabs = tab.TabPage.TabPageCollection;
			int i = tabs.Count;
			// Counting down from Count minus one means a removal never shifts an index still to be
			// visited; with three tabs, i takes 2, 1 and then 0.
			while(--i > -1)
			{
				TabPageControlBase tab2 = tabs[i];
				// The reference comparison keeps the clicked page, and the MayClosed check also
				// keeps any page that may not be closed.
				if (tab2 != null && tab2.MayClosed && (object)(tab.TabPage) != (object)(tab2))
					tabs.Remove(tab2);
			}
			// The kept page becomes the selected one once the others are gone.
			tabs.SelectedPage = tab.TabPage;
		}

		#endregion
	}

	[ActionHandler("TabCloseAll")]
	public class MyTabCaptionCloseAllAction: IActionHandler
	{
		#region IActionHandler Members

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			if (tab == null) return false;
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			MyTabCaption tab = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT) as MyTabCaption;
			TabPageCollection tabs = tab.TabPage.TabPageCollection;
			int i = tabs.Count;
			while(--i > -1)
			{
				TabPageControlBase tab2 = tabs[i];
				if (tab2 != null && tab2.MayClosed)
					tabs.Remove(tab2);
			}
			// Only pages with MayClosed false can remain, and the first of them is selected; when
			// none remains, the selection is left untouched.
			if (tabs.Count > 0) tabs.SelectedPage = tabs[0];
		}

		#endregion
	}
}
