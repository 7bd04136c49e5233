/*
 * Lets a tab be dragged along the tab strip of its own control to a new position.
 * GetDropPresentation decides whether a drop is accepted and shows a thin insertion marker.
 * DropItem rebuilds the page collection in the new order. TabDragDropObject carries the dragged
 * tab and its control and accepts no floating drop.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	internal class TabControlX : JetBrains.MelbeTra.TabControl.TabControlX, IDropTarget
	{
		/// <summary>
		/// Accepts only a tab from this same control dropped on a visible tab header; a point in
		/// the page body area, or anywhere else, returns null.
		/// </summary>
		public DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
		{
			ITabDragDropObject tabSrc = src as ITabDragDropObject;
			if (tabSrc == null)
				return null;

			if (tabSrc.TabControl != this)
				return null;

			if (DisplayRectangle.Contains(point))
				return null;


			ITabPage targetPage = null;
			for (int i = 0; i < PageCount; i++)
			{
				Rectangle r = GetVisibleTabRect(i);
				if (r.Contains(point))
				{
					targetPage = GetPage(i).Page;
					break;
				}
			}

			if (targetPage == null)
				return null;

			int fromIndex = GetPageIndex(tabSrc.TabPage);
			int toIndex = GetPageIndex(targetPage);

			// compute target frame
			Rectangle toRect = GetVisibleTabRect(toIndex);
			// insert after target, if target is placed later in the list than source
			if (toIndex >= fromIndex)
				toRect.X = toRect.Right;

			// With the edge chosen above, the marker becomes a strip as thick as a splitter,
			// converted to screen coordinates for TargetFrame.
			toRect.Width = SplitterControl.WIDTH;

			return new DragDropPresentation(Cursors.Cross,
				new TargetFrame(RectangleToScreen(toRect))
				);
		}

		/// <summary>
		/// arr[newIndex] will be a oldIndex content after function execution
		/// </summary>
		private void Reorder(ref System.Collections.ArrayList arr, int oldIndex, int newIndex)
		{
			// Removing first and then inserting at newIndex puts the item where requested:
			// [A,B,C,D] moved from 1 to 3 gives [A,C,D,B], and from 3 to 0 gives [D,A,B,C].
			if (newIndex == oldIndex)
				return;

			object oldItem = arr[oldIndex];
			if (newIndex < oldIndex)
			{
				arr.RemoveAt(oldIndex);
				arr.Insert(newIndex, oldItem);
				return;
			}

			// newIndex > oldIndex
			arr.RemoveAt(oldIndex);
			if (newIndex == arr.Count)
			{
				arr.Add(oldItem);
				return;
			}

			// newIndex != count
			arr.Insert(newIndex, oldItem);
		}


		public void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
		{
			ITabDragDropObject tabSrc = src as ITabDragDropObject;

			ITabPage targetPage = null;
			for (int i = 0; i < PageCount; i++)
			{
				Rectangle r = GetVisibleTabRect(i);
				if (r.Contains(point))
				{
					targetPage = GetPage(i).Page;
					break;
				}
			}

			// Dropping a tab on itself changes nothing.
			if (targetPage == tabSrc.TabPage)
				return;

			int fromIndex = GetPageIndex(tabSrc.TabPage);
			int toIndex = targetPage == null ? PageCount : GetPageIndex(targetPage);

			// Layout is suspended while the pages are cleared and re-added in the reordered
			// sequence.
			SuspendLayout();

			System.Collections.ArrayList tabs = new System.Collections.ArrayList(TabPages);
			Reorder(ref tabs, fromIndex, toIndex);
			TabPages.Clear();
			TabPages.AddRange((TabPage[]) tabs.ToArray(typeof(TabPage)));

			ResumeLayout();

			// restore src page selection
			SelectedPage = tabSrc.TabPage;
			InvalidateTabs();
		}
	}


	/// <summary>
	/// Drag payload for a tab: the control and page it came from. Floating drops are not supported;
	/// the presentation is null and the drop does nothing.
	/// </summary>
	internal class TabDragDropObject : ITabDragDropObject, IDragDropObject
	{
		private TabControlX myTabControl = null;
		private ITabPage myTabPage = null;
		public TabDragDropObject(TabControlX tabControl, ITabPage tabPage)
		{
			myTabControl = tabControl;
			myTabPage = tabPage;
		}

		public JetBrains.MelbeTra.TabControl.ITabControl TabControl
		{
			get { return myTabControl; }
		}

		public JetBrains.MelbeTra.TabControl.ITabPage TabPage
		{
			get { return myTabPage; }
		}

		public virtual DragDropPresentation GetFloatingDropPresentation(Point screenPoint, Keys modifierKeys)
		{
			return null;
		}

		public virtual void DropItemFloating(Point screenPoint, System.Windows.Forms.Keys modifierKeys)
		{
		}

	}
}
