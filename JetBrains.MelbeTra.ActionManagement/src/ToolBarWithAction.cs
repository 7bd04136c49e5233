/*
 * Builds toolbar buttons from an action group, rebuilds them whenever the group's contents change,
 * and refreshes their state from a data context passed to Update. Update stores that context, and
 * a button click later executes the clicked button's action with it. Button images are added to
 * the toolbar's ImageList once per distinct Image and then shared by index. LocalToolBarWithAction
 * keeps every undisposed instance in a static list, so UpdateAll can refresh each one from the
 * local context of its own control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
	internal class ToolBarWithAction : System.Windows.Forms.ToolBar, IDataContextHolder, ITooltipProvider
	{
		public const string TAG_NAME = "ToolBar";
		public const string BUTTON_GROUP = "button-group";

		#region Locals
		private IInternalActionGroupBase myActionGroup = null;
		private IDataContext myDataContext = null;
        /// <summary>
        /// Kept in the same order as ImageList.Images, so an index found here is also the ImageList
        /// index for that image.
        /// </summary>
        private ArrayList myImages = new ArrayList();
		#endregion

        public ToolBarWithAction( IInternalActionGroupBase actionGroup )
		{
            Logger.Assert( actionGroup != null );

            Appearance = ToolBarAppearance.Flat;
            myActionGroup = actionGroup;
			Name = actionGroup.Id;

			BorderStyle = BorderStyle.None;
			Divider = false;

			ImageList = new ImageList();
			ImageList.ImageSize = new Size(16,16);
			ImageList.TransparentColor = Color.Magenta;
			ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

			// toolbar properties
			Appearance = ToolBarAppearance.Flat;
			DropDownArrows = true;
			ShowToolTips = true;
			TextAlign = ToolBarTextAlign.Right;

			// Detached in Dispose with an equal delegate (same target and method), which removes
			// this subscription.
			myActionGroup.ContentsChanged += new GroupContentsChangedHandler( OnActionGroupChanged );

            // Fills the buttons and gives them a first state from the global data context before
            // the toolbar is shown.
            RebuildToolbar();
			SetStyle( ControlStyles.Selectable , false );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				myActionGroup.ContentsChanged -= new GroupContentsChangedHandler( OnActionGroupChanged );
				// since we've subscribed to it. It would not be released from managed heap
				myActionGroup = null;
			}

			base.Dispose( disposing );
		}


        /// <summary>
        /// To return Toolbar action
        /// </summary>
        public IInternalActionGroupBase ActionGroup
        {
            get { return myActionGroup; }
        }

		/// <summary>
		/// To return toolbar DataContext
		/// </summary>
		public IDataContext DataContext
		{
			get { return myDataContext; }
		}

        private void RebuildToolbar()
		{
			SuspendLayout();
			// Clearing first keeps buttons from the group's earlier contents from staying next to
			// the new ones.
			Buttons.Clear();
			
            // The group creates the button objects, and the rebuild is followed by an Update, so
            // new buttons never wait for the next refresh to show their state.
            var tbButtons = myActionGroup.CreateToolbarButtons();
            Buttons.AddRange( tbButtons );
			ResumeLayout();

			// update data
            Update( ActionManagerBase.Instance.GetDataContext() );
		}

        private void OnActionGroupChanged( IActionGroup group , IActionBase[] oldContents , IActionBase[] addedActions , IActionBase[] removedActions )
		{
			RebuildToolbar();
		}

		protected override void OnButtonClick(ToolBarButtonClickEventArgs e)
		{
			base.OnButtonClick (e);

			ToolBarButtonWithAction tbwa = e.Button as ToolBarButtonWithAction;
			// Runs with the context stored by the most recent Update, not one fetched at click
			// time.
			tbwa.Execute( myDataContext );
		}

		/// <summary>
		/// Update toolbar content
		/// </summary>
		/// <param name="dataContext">actual DataContext</param>
		public void Update( IDataContext dataContext )
		{
			// Saved so that later clicks execute in this same context.
			myDataContext = dataContext;
			int nCount = Buttons.Count;
            // Separators are handled only after the loop has set the Visible state of every
            // button, because their visibility depends on that of the other triggers.
            var arTriggers = new IActionTrigger[nCount];
			for( int i = 0; i < nCount; ++i )
			{
                ToolBarButtonWithAction tbButton = Buttons[i] as ToolBarButtonWithAction;
                tbButton.Update( dataContext );
                arTriggers[i] = tbButton;
			}

			// update separators' visibilities
            Separator.UpdateSeparators( arTriggers );

			// update toolbar size
			UpdateSize();
		}

        /// <summary>
        /// Example: the first image gets index 0 and is added to both lists; passing the same Image
        /// again finds index 0 and adds nothing; a different Image gets index 1.
        /// </summary>
        internal int GetImageIndex( Image image )
        {
            int index = myImages.IndexOf( image );
            if (index == -1)
            {
                index = myImages.Count;
                myImages.Add( image );
                ImageList.Images.Add( image );
            }

            return index;
        }

        #region ITooltipProvider Members

        /// <summary>
        /// Returns the first non-separator button whose rectangle holds the point, with a region
        /// covering that button; null over separators or empty space.
        /// </summary>
        public ITooltipInfo GetTooltip(Point point)
        {
            foreach( ToolBarButtonWithAction tbwa in Buttons )
            {
                if (!tbwa.IsSeparator)
                {
                    Rectangle br = tbwa.Rectangle;
                    if (br.Contains(point))
                        return new ToolTipInfo( tbwa.TooltipString , new Region( br ) );
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Auto-size the toolbar
        /// </summary>
        private void UpdateSize()
        {
            Size size = Size.Empty;
            if (Buttons != null)
            {
                // Scans from the end, so the extent comes from the last visible button; if none is
                // visible the size stays empty and the toolbar shrinks to the 4-pixel margin.
                for (int i = Buttons.Count - 1; i >= 0; --i)
                {
                    if (Buttons[i].Visible)
                    {
                        Rectangle rect = Buttons[i].Rectangle;
                        size = new Size(rect.Right, rect.Bottom);
                        break;
                    }
                }
                // Example: last visible button ends at right 120, bottom 22; docked Top or Bottom
                // gives height 26 with width kept; docked Left or Right gives width 124; undocked
                // gives 124 by 26.
                if ( Dock == DockStyle.Top || Dock == DockStyle.Bottom )
                    SetBounds(0, 0, Width, size.Height + 4, BoundsSpecified.Size);
                else
                    if ( Dock == DockStyle.Left || Dock == DockStyle.Right )
                        SetBounds(0, 0, size.Width + 4, Height, BoundsSpecified.Size);
                else
                    SetBounds(0, 0, size.Width + 4, size.Height + 4, BoundsSpecified.Size);
            }
        }
    }

    /// <summary>
    /// Toolbar to be shown in local frame window
    /// </summary>
    internal class LocalToolBarWithAction : ToolBarWithAction
    {
        #region Locals

        private Control myContextControl;
        #endregion 

        /// <summary>
        /// The local toolbars not disposed yet, which the action manager updates with its others.
        /// </summary>
        private static readonly ArrayList ourToolBars = new ArrayList();

        public LocalToolBarWithAction( IInternalActionGroupBase actionGroup, Control contextControl) : base(actionGroup)
        {
            myContextControl = contextControl;
            // The static list holds a reference until Dispose removes it, and UpdateAll reaches
            // only toolbars in this list.
            ourToolBars.Add( this );
            UpdateLocal();
        }

        /// <summary>
        /// Its buttons are updated, and run, in the context of its control (again after a click, which may change it).
        /// </summary>
        private void UpdateLocal()
        {
            Update( ActionManagerBase.Instance.GetLocalContext( myContextControl ) );
        }

        internal static void UpdateAll()
        {
            // Iterates over a copy, so the list can change during an update without breaking the
            // loop.
            foreach( LocalToolBarWithAction toolBar in ourToolBars.ToArray() )
                toolBar.UpdateLocal();
        }

        protected override void OnButtonClick( ToolBarButtonClickEventArgs e )
        {
            UpdateLocal();
            // The base class executes with the context the preceding UpdateLocal just took from
            // the control.
            base.OnButtonClick( e );
            UpdateLocal();
        }

        protected override void Dispose( bool disposing )
        {
            // Without this removal UpdateAll would keep updating a disposed toolbar.
            if( disposing )
                ourToolBars.Remove( this );
            base.Dispose( disposing );
        }

        #region Properties

        /// <summary>
        /// Object associated with toolbar in local frame
        /// </summary>
        public Control ContextControl
        {
            get { return myContextControl; }
        }
        #endregion
    }
}
