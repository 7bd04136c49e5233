/*
 * Shows tool controls as pages of a TabControlX, each wrapped in a ToolTabPage, and keeps the tab
 * control filling this control. Removal has two phases: BeginRemoveItem drops the page, and
 * EndRemoveItem collapses the pane when one page is left or removes it when none are. A single
 * page is kept only if the owning container always wants tabs. Name and title follow the selected
 * page, and drops are accepted only on the empty strip right of the last tab.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	internal class TabbedPane : TargetToolControl
	{
        protected TabControlX myTabControl = new TabControlX();
        public TabControlX TabControl { get { return myTabControl; } }

        public TabbedPane(ToolControl[] toolControls)
		{
			Controls.Add(myTabControl);
            myTabControl.TabPageClosing += new TabPageClosingHandler(OnTabPageClosing);
            myTabControl.SelectedPageChanged += new EventHandler(OnSelectedPageChanged);
            foreach (ToolControl c in toolControls)
            {
                ITabPage tc = CreateTabPage(c);
                myTabControl.AddPage(tc);
            }
		}
        
        protected virtual void OnSelectedPageChanged(object sender, EventArgs e)
        {
            RaiseTitleChanged(ToolTitle);
        }

        /// <summary>
        /// When the page's OnClose returns true, the tool is removed through the window manager and
        /// false is returned; otherwise true is returned to the tab control.
        /// </summary>
        protected virtual bool OnTabPageClosing(ITabControl tabControl, ITabPage tabPage)
        {
            ToolTabPage toolTabPage = tabPage as ToolTabPage;
            if (toolTabPage != null && toolTabPage.OnClose() == true)
            {
                WindowManagerBase.Instance.RemoveTool(toolTabPage.ToolItem.Tool);
				return false;
            }
            return true;
        }
        public override void BeginRemoveItem(ToolControl item)
        {
            myTabControl.RemovePage((ToolTabPage)item);
        }
        public override void EndRemoveItem(ToolControl item)
        {
            NamedToolControl named = Parent as NamedToolControl;
            ToolContainer cont = named != null ? named.ToolContainer : null;

            // Example: two pages, one removed. The parent holder puts the remaining page in this
            // pane's place, and the page is then removed from the tab control.
            if (myTabControl.PageCount == 1 && (cont == null || (cont.UseTabsAlways == false)))
            {
                ToolTabPage c = (ToolTabPage)myTabControl.Pages[0];
                ToolControlHolderUtil.ParentToolControlHolder(this).SubstituteItem(this, c);
                myTabControl.RemovePage(c);
            }
            else if (myTabControl.PageCount == 0)
            {
                ToolControlHolderUtil.ParentToolControlHolder(this).RemoveItem(this);
            }
        }
        /// <summary>
        /// The replacement goes in at the old page's index, so tab order is kept.
        /// </summary>
        public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
        {
            int n = myTabControl.GetPageIndex((ToolTabPage)itemOld);
            myTabControl.RemovePage(n);
            myTabControl.InsertPage(n, CreateTabPage(itemNew));
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // no_op resizing handled in OnResize
        }
        protected override void OnResize(EventArgs e)
        {
            myTabControl.SetBounds(0, 0, Width, Height);
        }

        public virtual ITabPage CreateTabPage(ToolControl control)
        {
            return ToolTabPage.New(control);
        }
        public override string ToolName
        {
            get
            {
                ToolTabPage c = myTabControl.SelectedPage as ToolTabPage;
                // With "Editor" selected this gives "Editor+..."; with no ToolTabPage selected it
                // is empty.
                return c != null ? (c.ToolName + "+...") : "";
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

        public ITabPage InsertToolControl(ToolControl control, ToolTabPage page, bool before)
        {
            ITabPage tabPage = CreateTabPage(control);
            // A null page inserts at 0. For a page at index 2, before=false gives 3 and
            // before=true gives 2. The new page is selected.
            int index = page == null ? 0 : myTabControl.GetPageIndex((ToolTabPage)page) + (before ? 0 : 1);
            myTabControl.InsertPage(index, tabPage);
            myTabControl.SelectedPage = tabPage;
            return tabPage;
        }

        public override void InsertBySplit(ToolControl control, bool bHorizontal, bool before, double size)
        {
            // should not be called
        }

        /// <summary>
        /// The layout manager is told first, with a null page. The new page then goes first or last
        /// depending on before.
        /// </summary>
        public override void InsertByTab(ToolControl control, bool before)
        {
            WindowManagerBase.Instance.LayoutManager.InsertTabPage(this, null, control, before);
            ITabPage tp = CreateTabPage(control);
            myTabControl.InsertPage(before ? 0 : myTabControl.PageCount, tp);
        }
        public override void GetToolItems(ArrayList items)
        {
            int tabCount = TabControl.PageCount;
            ITabPage[] arrayToolPages = TabControl.Pages;
            for (int i = 0; i < tabCount; i++)
            {
                ToolTabPage toolPage = arrayToolPages[i] as ToolTabPage;
                if (toolPage != null)
                {
                    toolPage.GetToolItems(items);
                }
            }
        }
        public override DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
        {
            if (DragDropUtils.IsParentControl(src as Control, this))
            {
                return null;
            }
            // tabBounds is cut so it ends at the top of the last tab. The strip starts at the last
            // tab's right edge and runs to the pane's right edge: pane at x 0 with width 400 and
            // last tab at x 250 with width 80 give a strip from 330, 70 wide.
            Rectangle tabBounds = RectangleToScreen(new Rectangle(Point.Empty, myTabControl.Size));
            Rectangle tabStripRect = RectangleToScreen(myTabControl.GetTabRect(myTabControl.PageCount - 1));
            tabBounds.Height = tabStripRect.Y - tabBounds.Y;
            tabStripRect.X += tabStripRect.Width;
            tabStripRect.Width = tabBounds.Right - tabStripRect.Left;

            if (!tabStripRect.Contains(PointToScreen(point)))
            {
                return null;
            }
            return new UIDragDropPresentation(DropType.DROP_TAB, new TargetFrame(DropType.DROP_BOTTOM, tabBounds, tabStripRect));
        }
        /// <summary>
        /// src is cast to NamedToolControl. Begin and End removal surround the insert, so the
        /// source leaves its old parent before joining and the old parent finishes its cleanup
        /// afterwards.
        /// </summary>
        public override void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
        {
            NamedToolControl t = (NamedToolControl)src;
            t.BeginRemoveFromParent();
            InsertByTab(t, false);
            t.EndRemoveFromParent();
        }
    }
}
