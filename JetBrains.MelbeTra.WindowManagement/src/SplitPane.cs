/*
 * SplitPaneControlX makes each item a SplitPaneItemX, and a minimized item's tool control is
 * listed in the nearest MinimizedToolPanel. SplitPane wraps that control as a tool control,
 * forwards its minimized state, and handles removing and replacing children. A child replaced by a
 * split with the same orientation has its items merged here with scaled proportions. When removal
 * leaves one item, the split puts that item's control in its own place.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement
{
    internal class SplitPaneControlX : SplitPaneControl
    {
        private MinimizedToolPanel myMinimizedToolPanel = null;
        public SplitPaneControlX(bool isHorizontal, ToolControl[] controls, double[] sizes) : base(isHorizontal, controls, sizes)
        {
        }
        protected override SplitPaneItem CreateItem(Control c, double percent)
        {
            return new SplitPaneItemX(this, (ToolControl)c, percent);
        }
        internal ArrayList Items {    get { return myItems; }}
        
        /// <summary>
        /// Found on first use and cached, so the panel depends on where this control sits at that
        /// moment.
        /// </summary>
        public MinimizedToolPanel MinimizedPanel
        {
            get
            {
                if (myMinimizedToolPanel == null)
                {
                    myMinimizedToolPanel = MinimizedToolPanel.Find(this);
                }
                return myMinimizedToolPanel;
            }
        }
        /// <summary>
        /// The panel is updated before the base handler runs, all between BeginLayout and
        /// EndLayout.
        /// </summary>
        public override void OnItemMinimizedChanged(IMinimizable iMinimizable)
        {
            WindowManagerBase.Instance.LayoutManager.BeginLayout(false);

            ToolControl toolControl = (iMinimizable as SplitPaneItemX).ToolControl;
            if (iMinimizable.Minimized)
            {   
                MinimizedPanel.AddItem(toolControl);
            }
            else
            {
                MinimizedPanel.RemoveItem(toolControl);
            }
            base.OnItemMinimizedChanged(iMinimizable);

            WindowManagerBase.Instance.LayoutManager.EndLayout();
        }
    }
}

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	internal sealed class SplitPane : TargetToolControl, IMinimizable
	{
        private SplitPaneControlX mySplitPaneControl = null;
        public SplitPaneControlX SplitPaneControl { get { return mySplitPaneControl; } }

        public SplitPane(bool isHorizontal, ToolControl[] tools, double[] proportions)
		{	
			mySplitPaneControl = new SplitPaneControlX(isHorizontal, tools, proportions);
            mySplitPaneControl.MinimizedChanged += new MinimizedChangedHandler(OnSplitPaneControlMinimizedChanged);
			Controls.Add(mySplitPaneControl);
		}

        /// <summary>
        /// Names are joined in item order, for example "A + B + C".
        /// </summary>
        public override string ToolName    
        {
            get
            {
                string toolName = GetItem(0).ToolControl.ToolName;
                for (int i = 1; i < mySplitPaneControl.ItemCount; i++)
                {
                    toolName += " + " + GetItem(i).ToolControl.ToolName;
                }
                return toolName;
            }
        }
        public override string ToolTitle   
        {
            get
            {
                return ToolName;
            }
        }
        public override bool CanClose
        {
            get { return false; }
        }

		public bool IsHorizontal { get { return mySplitPaneControl.IsHorizontal; } }
		public SplitPaneItemX GetItem(int i)
		{
			return (SplitPaneItemX) mySplitPaneControl.GetItem(i);
		}
		public SplitPaneItemX GetItem(ToolControl toolControl)
		{
			return (SplitPaneItemX) mySplitPaneControl.GetItem(toolControl);
		}

        public override void BeginRemoveItem(ToolControl item)
        {
            // A minimized item is also listed in the minimized panel, so it is removed there
            // before leaving the split.
            SplitPaneItemX sitem = GetItem(item);
            Logger.Assert(sitem != null);

            if (sitem.Minimized)
            {
                mySplitPaneControl.MinimizedPanel.RemoveItem(sitem.ToolControl as NamedToolControl);
            }
            mySplitPaneControl.RemoveItem(sitem);
        }
        /// <summary>
        /// With one item left, the item is removed and its ToolControl cleared, and the parent
        /// holder puts that control in this split's place. That control may be the ToolPanel added
        /// by SplitPaneItemX.
        /// </summary>
        public override void EndRemoveItem(ToolControl item)
        {
            if (mySplitPaneControl.ItemCount == 1)
            {
                SplitPaneItemX sitem = GetItem(0);
                ToolControl control = sitem.ToolControl;
                mySplitPaneControl.RemoveItem(sitem);
                sitem.ToolControl = null;
                ToolControlHolderUtil.ParentToolControlHolder(this).SubstituteItem(this, control);
            }
            else
            {
                mySplitPaneControl.LayoutWindow();
            }
        }
        public override void SubstituteItem(ToolControl oldControl, ToolControl newControl)
        {
            SplitPaneItemX item = GetItem(oldControl);
            Logger.Assert(item != null);

            SplitPane split = newControl as SplitPane;
            // Merge example: the replaced item has 0.5, and the incoming items have 0.6 and 0.4.
            // They become 0.3 and 0.2, still summing to 0.5, and go in at the old index.
            if (split != null && split.IsHorizontal == IsHorizontal)
            {
                double percentage = item.Percent;
                int index = mySplitPaneControl.GetIndex(item);
                ArrayList items = split.mySplitPaneControl.Items;
                foreach (SplitPaneItemX it in items)
                {
                    it.SplitPane = mySplitPaneControl;
                    it.Percent *= percentage;
                }

                mySplitPaneControl.RemoveItem(item);
                mySplitPaneControl.AddItems(index, items);
            }
            else
            {
                // The item's setter swaps the control, so the old one leaves Controls first and
                // the new one, possibly wrapped in a ToolPanel, joins afterwards.
                mySplitPaneControl.Controls.Remove(item.ToolControl);
                item.ToolControl = newControl;
                mySplitPaneControl.Controls.Add(item.ToolControl);
            }
            // The children's names make up this split's name, so relayout is followed by a title
            // change event.
            mySplitPaneControl.LayoutWindow();
            RaiseTitleChanged(ToolTitle);
        }
        public override void InsertBySplit(ToolControl control, bool bHorizontal, bool before, double size)
        {
            // Should not be called
        }
        public override void InsertByTab(ToolControl control, bool before)
        {
            // should not be called
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // no_op resizing handled in OnSizeChanged
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            mySplitPaneControl.SetBounds(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Height, BoundsSpecified.All);
        }
        /***********************************/
        /*            IMinimizable           */
        /***********************************/
        public bool Minimized
        {
            get
            {
                return mySplitPaneControl.Minimized;
            }
            set
            {
                mySplitPaneControl.Minimized = value;
            }
        }
        /// <summary>
        /// Raised with this SplitPane as the sender, not the inner split control; the accessors are
        /// synchronized.
        /// </summary>
        private MinimizedChangedHandler onMinimizedChanged;
        public event MinimizedChangedHandler MinimizedChanged
		{
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {                
                onMinimizedChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onMinimizedChanged -= value;
            }
        }
        private void OnSplitPaneControlMinimizedChanged(IMinimizable iMinimizable)
        {
            if (onMinimizedChanged != null)
            {
                onMinimizedChanged(this);
            }
            // Relayout happens only on restore, not on minimize.
            if (!Minimized)
            {
                mySplitPaneControl.LayoutWindow();
            }
        }
        /// <summary>
        /// Collects the tool items of every child in item order.
        /// </summary>
        public override void GetToolItems(ArrayList items)
        {
            int count = SplitPaneControl.Items.Count;
            for (int i = 0; i < count; i++)
            {
                GetItem(i).ToolControl.GetToolItems(items);
            }
        }
    }
}
