/*
 * Combines a toolbar strip and an OnSideWindowPanel for one side of the main form. The toolbar
 * sits against that side's outer edge and the window panel takes the rest. Both children's
 * desired-size changes feed CalculateDesiredSize, whose result becomes this panel's own desired
 * size. The children are placed only when this panel's own size changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal class OnSidePanel : ControlWithDesiredSize {

        #region private & protected properties
        private ToolBarPanel	myToolBarPanel;
        private OnSideWindowPanel	myOnSideWindowPanel;

        public OnSideWindowPanel OnSideWindowPanel {
            get { return myOnSideWindowPanel; }
        }

        /// <summary>
        /// The side comes from the window panel, which was built with the constructor's DropType.
        /// </summary>
        internal DropType	Side {
            get { return myOnSideWindowPanel.Side; }
        }
        #endregion

        public OnSidePanel( DropType type ) {
            // Toolbar orientation follows whether the DropType counts as vertical.
            myToolBarPanel	= new ToolBarPanel( DropTypeUtil.IsDropVertical(type) );
            myOnSideWindowPanel = new OnSideWindowPanel( type );

            this.Controls.Add( myToolBarPanel );
            this.Controls.Add( myOnSideWindowPanel );

            this.myToolBarPanel.DesiredSizeChanged	+= OnControlSizeChanged;
            this.myOnSideWindowPanel.DesiredSizeChanged	+= OnControlSizeChanged;

            // Double buffering with all painting done in WM_PAINT avoids flicker; not selectable,
            // so the panel never takes focus.
            SetStyle( ControlStyles.DoubleBuffer, true );
            SetStyle( ControlStyles.AllPaintingInWmPaint, true );
            SetStyle( ControlStyles.Selectable, false );
        }

        /// <summary>
        /// Left empty so the default layout does nothing; children are placed only by
        /// LayoutControls.
        /// </summary>
        protected override void OnLayout( System.Windows.Forms.LayoutEventArgs levent ) {
        }

        protected override void OnSizeChanged( EventArgs e ) {
            LayoutControls();
        }

        private void LayoutControls() {
            // Guards against a size change that arrives before both child panels exist.
            if( myToolBarPanel == null || myOnSideWindowPanel == null ) {
              return;
            }

            this.SuspendLayout();

            int x = 0;
            int y = 0;

            int w = this.Width;
            int h = this.Height;

            // Only the dimension matching the side is used: width for left and right, height for
            // top and bottom.
            int w2 = myToolBarPanel.DesiredSize.Width;
            int h2 = myToolBarPanel.DesiredSize.Height;

            // Example: a left panel of 200x500 with a toolbar 24 wide puts the toolbar at
            // (0,0,24,500) and the window panel at (24,0,176,500); on the right the toolbar goes
            // to (176,0,24,500) and the window panel to (0,0,176,500).
            switch( Side ) {
                case DropType.DROP_LEFT:
                    myToolBarPanel.SetBounds( x, y, w2, h );
                    x += w2;
                    w -= w2;
                    break;
                case DropType.DROP_RIGHT:
                    myToolBarPanel.SetBounds( w - w2, y, w2, h );
                    w -= w2;
                    break;
                case DropType.DROP_TOP:
                    myToolBarPanel.SetBounds( x, y, w, h2 );
                    y += h2;
                    h -= h2;
                    break;
                case DropType.DROP_BOTTOM:
                    myToolBarPanel.SetBounds( x, h - h2, w, h2 );
                    h -= h2;
                    break;
                default:
                    Logger.Assert( false );
                    break;
            }

            myOnSideWindowPanel.SetBounds( x, y, w, h );

            this.ResumeLayout();
        }
        private void OnControlSizeChanged( IPreferredSize iPreferredSize, Size size ) {
            // CalculateDesiredSize will cause LayoutControls() is it's changed
            CalculateDesiredSize();
        }

        /// <summary>
        /// When IsDropHorizontal holds, the children sit side by side: widths add and the taller
        /// child sets the height. Otherwise they stack: heights add and the wider child sets the
        /// width. Example: a toolbar of 24x300 and a window panel of 150x400 on a horizontal side
        /// give 174x400.
        /// </summary>
        public override Size CalculateDesiredSize() {
            int w = 0;
            int h = 0;

            if( DropTypeUtil.IsDropHorizontal( Side ) ) {
                w = myToolBarPanel.DesiredSize.Width + myOnSideWindowPanel.DesiredSize.Width;
                h = Math.Max( myToolBarPanel.DesiredSize.Height, myOnSideWindowPanel.DesiredSize.Height );
            } else {
                w = Math.Max( myToolBarPanel.DesiredSize.Width, myOnSideWindowPanel.DesiredSize.Width );
                h = myToolBarPanel.DesiredSize.Height + myOnSideWindowPanel.DesiredSize.Height;
            }

            Size size = new System.Drawing.Size( w, h );
            DesiredSize	= size;
            return size;
        }

        public void AddToolBar( ToolBar toolbar ) {
            myToolBarPanel.AddToolBar( toolbar );
        }

        public void RemoveToolBar( ToolBar toolbar ) {
            myToolBarPanel.RemoveToolBar( toolbar );
        }
    }
}
