using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.UI.Components.RichTextTreeView;
using JetBrains.MelbeTra.UI.PopupManager;

namespace JetBrains.MelbeTra.UI.TipWindows
{
    public class TipControl : Control, IConstrainableControl
    {
        private ITipPainter myPainter;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private bool myIsCreated = false;

        public TipControl(ITipPainter tipPainter)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            myPainter = tipPainter;
            myPainter.SizeChanged += new EventHandler(TipSizeChanged);
            myPainter.Invalidated += new EventHandler(TipUpdated);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl ();

            myIsCreated = true;
            UpdateSize();
            Invalidate();
        }

        protected override Size DefaultSize
        {
            get
            {
                return new Size(1000, 1000);
            }
        }

        private void TipSizeChanged( object sender, EventArgs e )
        {
            if ( IsDisposed || !myIsCreated)
                return;

            UpdateSize();
            Invalidate();
        }

        private void TipUpdated(object sender, EventArgs e)
        {
            if (IsDisposed || !myIsCreated)
                return;

            Update();
            Invalidate();
        }

        private void UpdateSize()
        {
            if (Handle != IntPtr.Zero && myIsCreated)
            {
                Graphics graphics = Graphics.FromHwnd(Handle);
                Size maxSize = myPainter.GetSize(graphics);

                maxSize.Width += 2;
                maxSize.Height += 2;

                Size = maxSize;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle cr = ClientRectangle;

            graphics.DrawRectangle(new Pen(new SolidBrush(Color.Black), 2), cr);
            cr.X += 1;
            cr.Y += 1;
            cr.Width -= 2;
            cr.Height -= 2;

            myPainter.DrawTip(graphics, cr);

            base.OnPaint(e);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ForeColor = System.Drawing.SystemColors.InfoText;
        }
        #endregion

        #region Implementation of IConstrainableControl

        public void ConstrainWidth(int width)
        {
            myPainter.ConstrainToWidth(width - 6);
            UpdateSize();
        }

        public void ConstrainHeight(int height)
        {
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        #endregion
    }
}
