/*
 * Shows a tool's content, or a wrapped tool control, with an optional caption strip above it and a
 * panel for minimized items below it, and positions these three children by hand.
 * InternalConstruct works out from its arguments whether the instance is a wrapper, content or
 * container, then attaches the inner control, the tool item and the caption in that order. Layout
 * reruns on resize, when the caption or panel asks for a new size, and when the inner control is
 * minimized or restored. Split, tab, float and remove operations go through the window manager's
 * layout manager and the parent holder, and replace the inner control with a SplitPane or
 * TabbedPane as needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement.Controls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	/// <summary>
	/// Uses focus notifications to record recently used tools, acts as a drag source for floating
	/// windows, and answers data requests with its tool id.
	/// </summary>
	internal abstract class NamedToolControl : TargetToolControl, IFocusListener, IDragDropObject, IDataProvider
	{
		protected ToolCaption myCaption = null;
		/// <summary>
		/// The setter takes the old caption out of Controls and moves the size-change subscription,
		/// so only the current caption triggers relayout; the new caption joins Controls later, in
		/// LayoutInRect through AddControl.
		/// </summary>
		public ToolCaption Caption
		{
			get { return myCaption; }
			set
			{
				RemoveControl(myCaption);
				if (myCaption != null)
				{
					myCaption.DesiredSizeChanged -= new PreferredSizeHandler(OnDesiredSizeChanged);
				}
				myCaption = value;
				if (myCaption != null)
				{
					myCaption.DesiredSizeChanged += new PreferredSizeHandler(OnDesiredSizeChanged);
				}
				LayoutControls();                
			}
		}

		/// <summary>
		/// TAB is an alias with the same value as CONTENT, so the two cannot be told apart.
		/// </summary>
		public enum EType
		{
			CONTENT,
			CONTAINER,
			WRAPPER,
			TAB = CONTENT,
		}
		/// <summary>
		/// Assigned in InternalConstruct; if no branch there matches, it stays at the enum default,
		/// CONTENT.
		/// </summary>
		protected EType myType;
		public EType Type { get { return myType; } }

		protected MinimizedToolPanel myMinimizedPanel = null;
		public MinimizedToolPanel MinimizedPanel { get { return myMinimizedPanel; } }

		protected ToolControl myToolControl = null;
	    internal ToolControl  ToolControl    {   get  {   return myToolControl;  } }
		/// <summary>
		/// When no tool control is attached this falls back to the tool item's own content control,
		/// so a CONTENT instance lays out the tool's control directly.
		/// </summary>
		internal Control InnerControl
		{
			get
			{
				if (myToolControl == null)
				{
					return ToolItem != null ? ToolItem.ContentControl : null;
				}
				return myToolControl;
			}
		}

        protected ToolItem  myToolItem = null;
        internal ToolItem   ToolItem
        {
            get { return myToolItem; }
            // The DescriptionChanged subscription moves from the old content to the new one, so
            // the caption follows the current tool's description; registering with ToolItems lets
            // the window manager find this control from the item. Setting null only unsubscribes,
            // and unregistering happens in OnDispose.
            set
            {
                if (ToolContent != null)
                {
                    ToolContent.DescriptionChanged -= OnTitleChanged;
                }
                
                myToolItem = value;

                if (ToolContent != null)
                {
                    ToolContent.DescriptionChanged += OnTitleChanged;
                }
                if (ToolItem != null)
                {
                    WindowManagerBase.Instance.ToolItems.SetToolControl(ToolItem, this);
                }
            }
        }

        /// <summary>
        /// A wrapper with no tool item reports false.
        /// </summary>
        public override bool    CanClose    
        {
            get 
            {
                return myToolItem != null ? myToolItem.Tool.CanClose : false;
            }
        }

        /// <summary>
        /// The as-casts return null for any other kind of tool, so at most one of ToolContainer and
        /// ToolContent is non-null.
        /// </summary>
        public ToolContainer    ToolContainer   
        {
            get 
            {
                return myToolItem != null ? myToolItem.Tool as ToolContainer : null;
            }
        }
        public ToolContent      ToolContent 
        {
            get 
            {
                return myToolItem != null ? myToolItem.Tool as ToolContent : null;
            }
        }

		/// <summary>
		/// Without a tool item, the image and the name below come from the wrapped control.
		/// </summary>
		public override Image   ToolImage
        {
            get
            {
                return myToolItem != null ? myToolItem.Image : (myToolControl == null ? null : myToolControl.ToolImage);
            }
        }

		public override string  ToolName    
        {
            get 
            {
                return myToolItem != null ? myToolItem.Name : (myToolControl == null ? null : myToolControl.ToolName);
            }
        }
		/// <summary>
		/// A container shows only the item name. Content joins name and description, so "Output"
		/// and "Build" give "Output - Build"; an empty name gives just the description, and an
		/// empty description gives just the name.
		/// </summary>
		public override string  ToolTitle   
        {
            get 
            {
                if (ToolContainer != null)
                {
                    return myToolItem.Name;
                }
                if (ToolContent != null)
                {
                    string name = ToolName;
                    string description = ToolContent.Description;
                    return name == null || name == string.Empty ? description : name + (description != null && description != "" ? " - " + description : "");
                }
                return myToolControl.ToolTitle;
            }
        }

        /// <summary>
        /// The inner control is detached first so its events stop reaching this instance; clearing
        /// ToolItem then drops the description subscription.
        /// </summary>
        public void ReleaseAll()
        {
            RemoveToolControl();
            ToolItem = null;
        }
        /// <summary>
        /// The minimized panel must exist before SubstituteItem, because SetToolControl calls
        /// LayoutControls, which reads the panel's desired size.
        /// </summary>
        protected void InternalConstruct(ToolCaption caption, ToolItem toolItem, ToolControl toolControl)
        {
            if (toolItem == null && toolControl != null)
            {
                myType = EType.WRAPPER;
            }
            else if (toolItem.Tool is ToolContent && toolControl == null)
            {
                myType = EType.CONTENT;
            }
            else if (toolItem.Tool is ToolContainer)
            {
                myType = EType.CONTAINER;
            }

            myMinimizedPanel = new MinimizedToolPanel();
            myMinimizedPanel.DesiredSizeChanged += new PreferredSizeHandler(OnDesiredSizeChanged);
            // CONTENT instances attach no tool control; their InnerControl is the item's content
            // control.
            if (myType != EType.CONTENT)
            {
                SubstituteItem(myToolControl, toolControl);
            }
            ToolItem = toolItem;
            Caption = caption;

            // This makes the inner control the first tab stop inside this control.
            if (InnerControl != null)
            {
                InnerControl.TabStop = true;
                InnerControl.TabIndex = 0;
            }
        }
        /// <summary>
        /// Handles both the content's DescriptionChanged and the inner control's TitleChanged. It
        /// ignores newValue and recomputes the whole title so name and description stay combined.
        /// </summary>
        protected virtual void OnTitleChanged(string newValue)
        {
            if (myCaption != null)
            {
                myCaption.Text = ToolTitle;
            }
        }

		/// <summary>
		/// The caption is refreshed on every focus change. The tool is recorded as recent only
		/// while focus is inside this control, so a wrapper without a tool item is never recorded.
		/// </summary>
		public virtual void OnFocusChanged(IntPtr hWnd, bool HasFocus)
		{
            if (myCaption != null)
            {
                myCaption.Refresh();
			}
            
            ToolBase t = ToolItem != null ? ToolItem.Tool : null;
            if (ContainsFocus && t != null)
            {
                WindowManagerBase.Instance.AddRecentTool(t);
            }
		}

		#region Control overrides
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			using (SolidBrush brush = new SolidBrush(SystemColors.Control))
			{
				pevent.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}
		/// <summary>
		/// Base layout never runs, so children are placed only by the explicit LayoutControls
		/// calls; AddControl clears their Dock and Anchor for the same reason.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// resizing is handle in OnSizeChanged 
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			LayoutControls();
		}
		#endregion Control overrides

		#region Control layout helper methods
		/// <summary>
		/// Virtual, so subclasses can lay out into a different rectangle.
		/// </summary>
		protected virtual void  LayoutControls()
        {
            LayoutInRect(ClientRectangle);
        }
        /// <summary>
        /// Ignores null controls and controls already present, so LayoutInRect can call it on every
        /// pass. Dock and Anchor are reset because SetBounds sets positions explicitly.
        /// </summary>
        protected void          AddControl(Control c)
        {
            if (c == null || Controls.Contains(c))
                return;
            c.Dock = DockStyle.None;
            c.Anchor = AnchorStyles.None;
            Controls.Add(c);
        }
		protected void          RemoveControl(Control c)
        {
            if (c != null && Controls.Contains(c))
                Controls.Remove(c);
        }
        /// <summary>
        /// Example: rect height 300, caption wants 20, panel wants 24. The caption takes 0–20, the
        /// panel starts at max(20, 276) = 276 with height 24, and the inner control gets 20 to 276.
        /// With height 30, bottomTop is max(20, 6) = 20, the panel is 10 high and the inner control
        /// 0.
        /// </summary>
        protected void          LayoutInRect(Rectangle rectangle)
        {
            AddControl(myCaption);
            AddControl(myMinimizedPanel);

            int top = rectangle.Top;
            int width = rectangle.Width;

            // place the caption control
            if (myCaption != null)
            {
                // The caption takes its desired height, and top then advances by the caption's
                // actual Height after SetBounds.
                myCaption.SetBounds(rectangle.Left, rectangle.Top, width, myCaption.DesiredSize.Height);
                top += myCaption.Height;
			}

            // place the minimized panel
            int bottomTop = Math.Max(top, rectangle.Bottom - myMinimizedPanel.DesiredSize.Height);
            myMinimizedPanel.SetBounds(rectangle.Left, bottomTop, width, rectangle.Bottom - bottomTop);

            // place the content control 
            if (InnerControl != null)
            {
				IMinimizable minimizable = InnerControl as IMinimizable;
				if (minimizable != null)
				{
					// A minimized inner control is taken out of Controls and the method returns
					// early, which skips the caption refresh below; the control is listed in the
					// minimized panel instead.
					if (minimizable.Minimized)
					{
						RemoveControl(InnerControl);
						return;
					}
				}

                AddControl(InnerControl);

				InnerControl.SetBounds(rectangle.Left, top, width, bottomTop - top);
                // Caption text and image are refreshed on every layout pass that shows an inner
                // control.
                if (myCaption != null)
                {
                    myCaption.Text    = ToolTitle;
                    myCaption.Image   = ToolImage;
                }
            }
		}
		private void OnDesiredSizeChanged(IPreferredSize iPreferredSize, Size size)
		{
			LayoutControls();
		}
		#endregion Control layout helper methods

        #region ToolControl Overrides

        /// <summary>
        /// itemOld is ignored, and the current inner control is always removed. A wrapper that
        /// receives another NamedToolControl asks its parent holder to put the new control in its
        /// own place instead of nesting it.
        /// </summary>
        public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
        {
            RemoveToolControl();

            NamedToolControl n = itemNew as NamedToolControl;
            if (Type == EType.WRAPPER && n != null)
            {
               ToolControlHolderUtil.ParentToolControlHolder((ToolControl)this).SubstituteItem((ToolControl)this, itemNew);
            }
            else
            {
                SetToolControl(itemNew);
            }
        }
        /// <summary>
        /// For a container that always wants tabs, a bare ToolPanel is wrapped in a one-page
        /// TabbedPane, and the layout manager is told about the new internal layout. The tab strip
        /// moves to the top when the container asks for it. The subscriptions made here are undone
        /// in RemoveToolControl.
        /// </summary>
        internal         virtual void SetToolControl(ToolControl itemNew)
        {
            if (ToolContainer != null)
            {
                if (ToolContainer.UseTabsAlways && itemNew is ToolPanel)
                {
                    itemNew = new TabbedPane(new ToolControl[] { itemNew });
                    WindowManagerBase.Instance.LayoutManager.UpdateInternalLayout(this, itemNew);
				}
			
				if (itemNew is TabbedPane && ToolContainer.TabsAtTop)
                {
                    ((TabbedPane)itemNew).TabControl.Alignment = TabAlignment.Top;
                }
            }

            myToolControl = itemNew;
            if (myToolControl != null)
            {
                IMinimizable minimizable = itemNew as IMinimizable;
                if (minimizable != null)
                {
                    minimizable.MinimizedChanged += new MinimizedChangedHandler(OnToolControlMinimizedChanged);
                }
                myToolControl.TitleChanged += OnTitleChanged;
            }
            
            LayoutControls();
        }
		/// <summary>
		/// Removes exactly the handlers that SetToolControl added. With no control attached, it
		/// only leaves the field null.
		/// </summary>
		protected void RemoveToolControl()
        {
            RemoveControl(myToolControl);
            if (myToolControl != null)
            {
                IMinimizable minimizable = myToolControl as IMinimizable;
                if (minimizable != null)
                {
                    minimizable.MinimizedChanged -= new MinimizedChangedHandler(OnToolControlMinimizedChanged);
                }
                myToolControl.TitleChanged -= OnTitleChanged;
            }
            myToolControl = null;
        }
        /// <summary>
        /// The panel update and relayout happen between BeginLayout and EndLayout. A minimized
        /// control is listed in the panel, and a restored one is taken off it.
        /// </summary>
        private void OnToolControlMinimizedChanged(IMinimizable iMinimizable)
		{
            WindowManagerBase.Instance.LayoutManager.BeginLayout(false);

            if (iMinimizable.Minimized)
            {
                myMinimizedPanel.AddItem(myToolControl);
            }
            else
            {
                myMinimizedPanel.RemoveItem(myToolControl);
            }
			LayoutControls();
		
            WindowManagerBase.Instance.LayoutManager.EndLayout();
        }

        /// <summary>
        /// Returns null when IsParentControl matches src against this control, or when src is not a
        /// NamedToolControl. A point in the caption's dock zone means a tab drop onto this control;
        /// otherwise the default presentation covers the area from top down to the minimized panel.
        /// </summary>
        public override DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
        {
            if (DragDropUtils.IsParentControl(src as Control, this))
            {
                return null;
            }
            if (!(src is NamedToolControl))
            {
                return null;
            }
            int top = 0;
            DockZone zone;
            if (myCaption != null)
            {
                zone = DragDropUtils.GetDockZone(myCaption, PointToScreen(point));
                if (zone != DockZone.NONE)
                {
                    return new UIDragDropPresentation(DropType.DROP_TAB, new TargetFrame(this));
                }
                // For containers the caption strip is left out of the default drop area; other
                // types include it, starting at 0.
                if (Type == EType.CONTAINER)
                {
                    top = myCaption.Bottom;
                }
            }
            Rectangle rect = new Rectangle(0, top, Width, myMinimizedPanel.Top - top);

            return DefaultDropPresentation(rect, point);
        }

		/// <summary>
		/// The presentation is cached until ResetFloatingPresentation, and BeginDragPoint reads its
		/// frame, so it must be created during the drag before DropItemFloating runs.
		/// </summary>
		public virtual DragDropPresentation GetFloatingDropPresentation(Point screenPoint, Keys modifierKeys)
		{
			if (myFloatingPresentation == null)
			{
				myFloatingPresentation = new UIDragDropPresentation(this);
			}
			return myFloatingPresentation;
		}
		
		public virtual void DropItemFloating(Point screenPoint, Keys modifierKeys)
		{
			// The drag point and the old screen origin are read before RemoveFromParent.
			// BeginRemoveFromParent clears the floating presentation that BeginDragPoint reads,
			// and after detaching PointToScreen no longer reflects the docked position.
			Point dragPoint = BeginDragPoint;
			Point p = PointToScreen(new Point(0, 0));
			RemoveFromParent(true);
			
			// This keeps the grab offset. Example: drop at (500,400), drag origin (120,30), old
			// origin (100,10) gives (480,380).
			Point screenOrigin = new Point(screenPoint.X - dragPoint.X + p.X,
				screenPoint.Y - dragPoint.Y + p.Y);
			
			ToolWindow tw = ToolWindow.New(this);
		
			FloatingToolWindow w = 
                (FloatingToolWindow)WindowManagerBase.Instance.CreateFloatingWindow(tw, 
                            screenOrigin, Size);
            w.Show();
			// Only the location is set again after Show; the size passed at creation is kept.
			w.SetBounds(screenOrigin.X, screenOrigin.Y, 0, 0, BoundsSpecified.Location);
		}

        /// <summary>
        /// A container removed without its children hands its inner control to the parent holder in
        /// its own place. Every other case runs the two-phase removal.
        /// </summary>
        public void RemoveFromParent(bool removeWithChildren)
        {
            if (!removeWithChildren && myType == EType.CONTAINER && InnerControl != null)
            {
                IToolControlHolder h = ToolControlHolderUtil.ParentToolControlHolder((ToolControl)this);
                if (h != null)
                {
                    h.SubstituteItem((ToolControl)this, InnerControl as ToolControl);
                }
            }
            else
            {
                BeginRemoveFromParent();
                EndRemoveFromParent();
            }
        }
        /// <summary>
        /// item is ignored, and the inner control is detached. In EndRemoveItem this control is
        /// then hidden rather than removed.
        /// </summary>
        public override void BeginRemoveItem(ToolControl item)
        {
            RemoveToolControl();
        }
        public override void EndRemoveItem(ToolControl item)
        {
            Hidden = true;
        }
        /// <summary>
        /// The parent is saved in myParentToolControl so EndRemoveFromParent finishes against the
        /// same parent. Callers must run Begin, then End.
        /// </summary>
        public virtual void BeginRemoveFromParent()
        {
            WindowManagerBase.Instance.LayoutManager.RemoveLayoutElement(this);

            ResetFloatingPresentation();

            myParentToolControl = (ToolControl) ToolControlHolderUtil.ParentToolControlHolder(this);
            myParentToolControl.BeginRemoveItem(this);
        }
        public virtual void EndRemoveFromParent()
        {
            myParentToolControl.EndRemoveItem(this);
            myParentToolControl = null;
        }

		/// <summary>
		/// Reads the drag origin stored in the floating presentation's source frame. It is valid
		/// only between GetFloatingDropPresentation and ResetFloatingPresentation.
		/// </summary>
		protected Point BeginDragPoint
		{
			get
			{
				return ((SourceFrame)myFloatingPresentation.DragDropFrame).OriginalPoint;
			}
		}
        private ToolControl myParentToolControl = null;
        private UIDragDropPresentation myFloatingPresentation = null;
	
		protected void ResetFloatingPresentation()
		{
			myFloatingPresentation  = null;
		}

		/// <summary>
		/// Starting a new drag clears the cached floating presentation so a fresh one is built.
		/// </summary>
		public virtual IDragDropObject     ToDragDropObject()
        {
            ResetFloatingPresentation();
            return this;
        }
        /// <summary>
        /// Without an inner control, the new control is wrapped in a ToolPanel and registered
        /// directly. Otherwise a SplitPane pairs the existing control with the new one, and the new
        /// one gets size. With size 0.3, before=false gives [existing 0.7, new 0.3], and
        /// before=true gives [new 0.3, existing 0.7].
        /// </summary>
        public override void InsertBySplit(ToolControl control, bool bHorizontal, bool before, double size)
        {
            Logger.Assert(myType != EType.CONTENT);

            ToolControl result = ToolPanel.New(control);

            if (myToolControl != null)
            {
                // BeginSubstitute and EndSubstitute surround the pane's creation so the layout
                // manager records the existing control being replaced by the new pane.
                WindowManagerBase.Instance.LayoutManager.BeginSubstitute(myToolControl);
				ToolControl[] splitControls = new ToolControl[] { myToolControl, control };
				double[] splitProportions = new double[] { 1.0 - size, size };
				if (before)
				{
					splitControls[0] = control;
					splitControls[1] = myToolControl;
					splitProportions[0] = size;
					splitProportions[1] = 1.0 - size;
				}
				result = new SplitPane(bHorizontal, splitControls, splitProportions);
                WindowManagerBase.Instance.LayoutManager.EndSubstitute(result);
            }
            else
            {
                WindowManagerBase.Instance.LayoutManager.SetInternalLayout(this, result);
            }
            SubstituteItem(myToolControl, result);
        }
        /// <summary>
        /// An existing TabbedPane takes the new page itself. A single inner control is paired with
        /// the new one in a two-page TabbedPane, and with no inner control the new control is
        /// attached as is.
        /// </summary>
        public override void InsertByTab(ToolControl control, bool before)
        {
			ToolControl result = control;
			TabbedPane tabbedPane = myToolControl as TabbedPane;
			if (tabbedPane != null)
			{
                tabbedPane.InsertByTab(control, before);
                return;
			}
			else if (myToolControl != null)
            {
                WindowManagerBase.Instance.LayoutManager.BeginSubstitute(myToolControl);
				ToolControl[] tabControls = new ToolControl[] { myToolControl, control };
				if (before)
				{
					tabControls[0] = control;
					tabControls[1] = myToolControl;
				}
				result = new TabbedPane(tabControls);
                WindowManagerBase.Instance.LayoutManager.EndSubstitute(result);
            }
            else
            {
                WindowManagerBase.Instance.LayoutManager.SetInternalLayout(this, result);
            }
            SubstituteItem(myToolControl, result);
        }
        #endregion

		/// <summary>
		/// ToolItem must still be set when unregistering from ToolItems; clearing it afterwards
		/// drops the description subscription.
		/// </summary>
		protected override void OnDispose()
		{
	        base.OnDispose();

            RemoveToolControl();

			if (ToolItem != null)
			{
				WindowManagerBase.Instance.ToolItems.RemoveToolControl(ToolItem, this);
			}
            ToolItem = null;
        }

		/// <summary>
		/// Items from the inner control are added before this control's own item.
		/// </summary>
		public override void GetToolItems(System.Collections.ArrayList items)
		{
			if (ToolControl != null)
			{
				ToolControl.GetToolItems(items);
			}
			if (ToolItem != null)
			{
				items.Add(ToolItem);
			}
		}

		protected void SetToolItemVisible(bool visible)
        {
            if (ToolItem != null && ToolItem.Tool != null)
            {
                ToolItem.Tool.SetVisible(visible);
            }
        }

        /// <summary>
        /// Only TOOL_ID is answered, and only when a tool item is present; any other constant
        /// yields null.
        /// </summary>
        public object GetData(IDataConstant dataConstant)
        {
            if (dataConstant == DataConstants.TOOL_ID && ToolItem != null)
            {
                return ToolItem.Id;
            }
            return null;
        }
	}
}
