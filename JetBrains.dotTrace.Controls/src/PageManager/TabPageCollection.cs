/*
 * Presents the pages of the TabControlX owned by a TabPageManagerControl as a list. Every member
 * forwards to myManager.InternalTabControl, casting between TabPageControlBase and ITabPage. Add
 * links each page back to this collection and selects it, and a TabPageRemoved handler disposes
 * pages that leave the tab control.
 */
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.dotTrace.Controls.PageManager
{
	public class TabPageCollection
	{
		private readonly TabPageManagerControl myManager;

		public TabPageCollection(TabPageManagerControl manager)
		{
			myManager = manager;
		}

		public TabPageControlBase SelectedPage
		{
			get
			{
				// A selected page that is not a TabPageControlBase makes this cast throw.
				return (TabPageControlBase)myManager.InternalTabControl.SelectedPage;
			}
			set
			{
				myManager.InternalTabControl.SelectedPage = (ITabPage)value;
			}
		}

		public void Add(TabPageControlBase value)
		{
			// The page stays disabled while AddPage runs and is re-enabled afterwards. The final
			// selection then makes it the active page.
			value.Enabled = false;
			value.TabPageCollection = this;
			myManager.InternalTabControl.AddPage((ITabPage)value);
			value.Enabled = true;
			myManager.InternalTabControl.TabPageRemoved += new TabPageEventHandler(OnTabPageClosed);
			myManager.InternalTabControl.SelectedPage = (ITabPage)value;
		}

		/// <summary>
		/// The removed page is disposed here, so the same instance cannot be added again.
		/// </summary>
		private void OnTabPageClosed(ITabControl tabControl, ITabPage tabPage)
		{
			((Control)tabPage).Dispose();
		}

		public bool Contains(TabPageControlBase value)
		{
			return myManager.InternalTabControl.Contains(value);
		}

		public TabPageControlBase this[int index]
		{
			get
			{
				// Indexes Pages, while Count and GetEnumerator use TabPages.
				return (TabPageControlBase)myManager.InternalTabControl.Pages[index];
			}
		}

		public void Clear()
		{
			myManager.InternalTabControl.RemoveAllPages();
		}

		public int IndexOf(TabPageControlBase value)
		{
			return myManager.InternalTabControl.GetPageIndex((ITabPage)value);
		}

		public void Remove(TabPageControlBase value)
		{
			myManager.InternalTabControl.RemovePage((ITabPage)value);
		}

		public int Count
		{
			get
			{
				return myManager.InternalTabControl.TabPages.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return myManager.InternalTabControl.TabPages.GetEnumerator();
		}
	}
}
