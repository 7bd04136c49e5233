/*
 * Lays out child controls in a single row or column separated by draggable splitters, sizing each
 * control by its relative share of the space. Each SplitPaneItem holds a control and a relative
 * Percent, and the pane keeps items and splitters in parallel lists so that splitter k sits
 * between item k and item k+1. Adding items, resizing, dragging a splitter and changing an item's
 * minimized state each lead to LayoutWindow, which recomputes every bound. Minimized items take no
 * space, and when every item is minimized the pane reports itself minimized, so a pane can be
 * nested as an item of another pane.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement.Controls
{
	public class SplitPaneControl : Panel, IMinimizable
	{
		private bool myMinimized;
		private bool myIsHorizontal = false;
		protected ArrayList myItems = new ArrayList();
		/// <summary>
		/// Invariant: with n items there are n-1 splitters, and mySplitters[k] separates myItems[k]
		/// from myItems[k+1].
		/// </summary>
		protected ArrayList mySplitters = new ArrayList();

		/// <summary>
		/// Number of items whose Minimized is true; compared with the item count to decide whether
		/// the pane itself is minimized.
		/// </summary>
		private int myMinimizedCount = 0;

		public SplitPaneControl(bool isHorizontal, Control[] controls, double[] sizes) 
		{
			myIsHorizontal = isHorizontal;
			AddItems(controls, sizes);
		}

		#region Properties

		public bool IsHorizontal
		{
			get { return myIsHorizontal; }
			set { myIsHorizontal = value; }
		}

		public int ItemCount
		{
			get { return myItems.Count; }
		}

		#endregion	
	
		public SplitPaneItem GetItem(int i)
		{
			// Out-of-range indices yield null rather than an exception.
			if (i<0 || i>= myItems.Count)
				return null;

			return myItems[i] as SplitPaneItem;
		}

		public SplitPaneItem GetItem(Control control)
		{
			foreach (SplitPaneItem item in myItems)
				if (item.Control == control)
					return item;

			return null;
		}

		public int GetIndex(SplitPaneItem item)
		{
			return myItems.IndexOf(item);
		}

		/// <summary>
		/// Proportions are normalized by their sum, so {1, 3} become 0.25 and 0.75; with null, each
		/// of n controls gets 1/n. Items are inserted at positions 0..n-1, ahead of any existing
		/// items, and the pane is laid out once at the end.
		/// </summary>
		public void AddItems(Control[] tools, double[] proportions)
		{
			int count = tools.Length;
			double sum = 0;
			if (proportions != null)
			{
				// The proportions array must have one entry per control.
				JetBrains.MelbeTra.Util.Logger.Assert(proportions.Length == count);
				foreach (double val in proportions)
				{
					double f = (double) val;
					sum+= f;
				}
			} 

			for (int i = 0; i < count; i++) 
			{
				SplitPaneItem item = CreateItem(tools[i], proportions == null ? 1.0 / count : proportions[i] / sum);
				AddItem(i, item);
			}

			LayoutWindow();
		}		

		protected virtual SplitPaneItem CreateItem(Control c, double percent)
		{
			return new SplitPaneItem(this, c, percent);
		}

		/// <summary>
		/// A splitter is created only when an item already exists, which keeps one fewer splitter
		/// than items. It goes to index pos-1, or to 0 for the front, and is wired to
		/// OnSplitterMoved. Layout is left to the caller.
		/// </summary>
		protected void AddItem(int pos, SplitPaneItem item)
		{
			if (myItems.Count > 0)
			{
				SplitterControl splitter = new SplitterControl(IsHorizontal);
				splitter.SplitterMoved += new SplitterControl.SplitterMoveHandler(OnSplitterMoved);

                int splitPos = Math.Max(0, pos - 1);
				if (splitPos == mySplitters.Count)
					mySplitters.Add(splitter);
				else
					mySplitters.Insert(splitPos, splitter);
				Controls.Add(splitter);
			}

			if (pos == myItems.Count)
				myItems.Add(item);
			else
				myItems.Insert(pos, item);
			if (item.Minimized)
				myMinimizedCount++;

			Controls.Add(item.Control);
		}

		/// <summary>
		/// Inserts the items one after another starting at pos, without laying out.
		/// </summary>
		internal void AddItems(int pos, ArrayList items)
		{
			int posi = pos;
			foreach (SplitPaneItem item in items)
				AddItem(posi++, item);
		}
	
		/// <summary>
		/// Removes the item and the splitter at pos-1, or splitter 0 when the first item goes, so
		/// the remaining splitters still sit between neighbours. Clearing SplitPane detaches the
		/// pane's minimize handler from the item, and layout is not redone here.
		/// </summary>
		public void RemoveItem(SplitPaneItem item)
		{
			int pos = myItems.IndexOf(item);
            int splitPos = Math.Max(0, pos - 1);

			myItems.RemoveAt(pos);
			if (item.Minimized)
				myMinimizedCount--;
			if (mySplitters.Count > 0)
			{
				SplitterControl splitter = (SplitterControl) mySplitters[splitPos];
				splitter.SplitterMoved -= new SplitterControl.SplitterMoveHandler(OnSplitterMoved);

				Controls.Remove(splitter);
				mySplitters.RemoveAt(splitPos);
			}

			item.SplitPane = null;
			Controls.Remove(item.Control);
		}

		/// <summary>
		/// Splitter k lies between items k and k+1. The item after it is resized, and so is the
		/// nearest non-minimized item at or before k. Each percent is scaled by the ratio of the
		/// item's new extent to its current one. For a left item at Left 0 with Width 200, a drop
		/// at 150 multiplies its percent by 0.75; for a right item spanning 203..400 (Width 197),
		/// its percent is multiplied by (400-153)/197. LayoutWindow then renormalizes by the sum.
		/// </summary>
		protected void OnSplitterMoved(SplitterControl splitter, int pos)
		{
			int sub = mySplitters.IndexOf(splitter);

			SplitPaneItem item2 = GetItem(sub + 1);

			SplitPaneItem single = null;
			do
			{
				single = GetItem(sub--);
			} while(single.Minimized);

			Control single2 = single.Control;
			Control item2Control = item2.Control;

			if (IsHorizontal)
			{
				single.Percent*= ((double)pos - single2.Left)/single2.Width;
				item2.Percent *= ((double)item2Control.Right - (pos + SplitterControl.WIDTH))/item2Control.Width;
			} 
			else 
			{
				single.Percent*= ((double)pos - single2.Top)/single2.Height;
				item2.Percent *= ((double)item2Control.Bottom - (pos + SplitterControl.WIDTH))/item2Control.Height;
			}

			LayoutWindow();	   
		}

		/// <summary>
		/// Default layout is suppressed; bounds are set only by LayoutWindow.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// NOP
		}

		protected override void OnSizeChanged(EventArgs e)
		{		   
			LayoutWindow();
		}

		/// <summary>
		/// Visible items share the pane's width (or height), minus 3 pixels per visible splitter,
		/// in proportion to Percent over the sum of visible percents. prev and prev1 are the
		/// running x and y offsets. A splitter is shown only before a visible item that has a
		/// visible item ahead of it; hidden splitters get zero thickness and so do not advance the
		/// offset. The last visible item takes whatever remains, which absorbs truncation: Width
		/// 303 with two equal items gives 150, then a splitter at 150, then 303-153 = 150 for the
		/// last item.
		/// </summary>
		public void LayoutWindow()
		{
			int n = myItems.Count;
			double sum = 0;

			int visibleCount = 0;
			int lastVisiblePos = 0;
			int firstVisiblePos = n;
			for (int i = 0; i < n; i++) 
			{
				SplitPaneItem item = GetItem(i);
				if (item.Minimized)
					continue; //skip iMinimized item

				sum += item.Percent;
				++visibleCount;
				lastVisiblePos = i;
				if (i < firstVisiblePos)
					firstVisiblePos = i;
			}

			int w = (visibleCount - 1) * SplitterControl.WIDTH;

			int prev  = 0;
			int prev1 = 0;
			int tabIndex = 0;

			for (int i = 0; i < n; i++)
			{
				SplitPaneItem item = GetItem(i);
				// Item 0 has no splitter before it.
				SplitterControl splitter = (SplitterControl)(i == 0 ? null : mySplitters[i-1] );

				bool splitterVisible = !item.Minimized && firstVisiblePos<i;

				if (splitter != null)
				{
					if (IsHorizontal)
					{
						splitter.SetLocation(prev, splitterVisible);
						prev+= splitter.Width;
					}
					else
					{
						splitter.SetLocation(prev1, splitterVisible);
						prev1+= splitter.Height;
					}
				}

				if (!item.Minimized)
				{
					// Share of the visible space; minimized items add nothing to sum.
					double x = item.Percent/sum;
					int width  = Width;
					int height = Height;
					int deltaX  = 0;
					int deltaY = 0;
					if (IsHorizontal)
					{
						width = (int) ((Width-w) * x);
						deltaX  = width;
					}		
					else
					{
						height = (int) ((Height-w) * x);
						deltaY = height;
					}

					if (i == lastVisiblePos)
					{
						width = Width-prev;
						height = Height-prev1;
					}

					item.Control.SetBounds(prev, prev1, width, height, BoundsSpecified.All);
					item.Control.TabStop = true;
					// Tab order follows the on-screen order of visible items.
					item.Control.TabIndex = tabIndex++;
					prev += deltaX;
					prev1 += deltaY;
				}
			}
		}

		/// <summary>
		/// Setting recomputes Minimized, which becomes true only when every item is minimized and
		/// raises MinimizedChanged when it changes.
		/// </summary>
		public int MinimizedCount
		{
			get {return myMinimizedCount;}
			set 
			{ 
				myMinimizedCount = value; 
				Minimized = myMinimizedCount == myItems.Count;
			}
		}

		#region IMinimizable

		public bool Minimized
		{
			get { return myMinimized; }
			set
			{
				if (myMinimized != value)
				{
					myMinimized = value;
					if(MinimizedChanged != null)
						MinimizedChanged(this);
				}
			}
		}

		public event MinimizedChangedHandler MinimizedChanged;

		/// <summary>
		/// Reached through an item's MinimizedChanged event. A minimized item's control is removed
		/// from Controls and re-added on restore, the count is updated through MinimizedCount, and
		/// the pane is laid out again.
		/// </summary>
		public virtual void OnItemMinimizedChanged(IMinimizable iMinimizable)
		{
			SplitPaneItem item = iMinimizable as SplitPaneItem;

			Control control = item.Control;
			if (iMinimizable.Minimized)
			{
				MinimizedCount++;
				Controls.Remove(control);
			}
			else
			{
				MinimizedCount--;
				Controls.Add(control);
			}

			LayoutWindow();
		}

		#endregion
	}
	
	/// <summary>
	/// Pairs a control with its relative Percent and relays minimize changes. If the control is
	/// IMinimizable, the item mirrors its state, and the item's own MinimizedChanged is wired to
	/// the owning pane's OnItemMinimizedChanged.
	/// </summary>
	public class SplitPaneItem : IMinimizable
	{
		protected Control myControl = null;
		private double myPercent = 1.0;
		protected SplitPaneControl mySplitPane = null;

		public SplitPaneItem(SplitPaneControl splitPane, Control control, double percent) 
		{
			Control = control;
			myPercent = percent;
			this.SplitPane = splitPane;
		}

		#region Properties

		public Control Control
		{
			get { return myControl; }
			// The handler on the previous control is removed before the new one is attached, so a
			// replaced control no longer drives this item.
			set
			{
				if (myControl is IMinimizable)
					((IMinimizable)myControl).MinimizedChanged -= new MinimizedChangedHandler(OnItemMinimizedChaged);

                myControl = value;

				if (myControl != null && myControl is IMinimizable)
					((IMinimizable)myControl).MinimizedChanged += new MinimizedChangedHandler(OnItemMinimizedChaged);
			}
		}
	
		public double Percent
		{
			get { return myPercent; }
			set { myPercent = value; }
		}

		public SplitPaneControl SplitPane
		{
			get { return mySplitPane; }
			// Moves the pane's handler subscription from the old pane to the new one; null
			// detaches it, as RemoveItem does.
			set
			{
				if (mySplitPane != null)
					MinimizedChanged -= new MinimizedChangedHandler(mySplitPane.OnItemMinimizedChanged);
				
				mySplitPane = value;
				if (mySplitPane != null)
					MinimizedChanged += new MinimizedChangedHandler(mySplitPane.OnItemMinimizedChanged);
			}
		}
		
		#endregion

		protected virtual void OnItemMinimizedChaged(IMinimizable iMinimizable)
		{
			Minimized = iMinimizable.Minimized;
		}

		#region IMinimizable

		private bool myMinimized = false;
		public bool Minimized
		{
			get { return myMinimized; }
			set
			{
				// The event fires only on an actual change, which keeps the pane's minimized count
				// from being adjusted twice for one state.
				if (myMinimized != value)
				{
					myMinimized = value;
					if(MinimizedChanged != null)
						MinimizedChanged(this);
				}
			}
		}

		public event MinimizedChangedHandler MinimizedChanged;

		#endregion
	}
}
