/*
 * Shows one tip at a time in an embedded browser and steps back and forth through a fixed array of
 * tips. The constructor builds the form and then calls UpdateControls, which sets the buttons for
 * the current index and navigates to the URL fetched from the current tip. Each step releases the
 * shown tip's URL before the index changes, and Dispose releases the last one shown. The Close
 * button, the Escape key and shell shutdown all close the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Shell;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	/// <summary>
	/// Pages through tips in an embedded browser. tipToShowIndex must lie within tips; an empty
	/// array makes the constructor throw when UpdateControls reads CurrentTip.
	/// </summary>
	public class TipsForm : System.Windows.Forms.Form, IWindow
	{
		public TipsForm(Tip[] tips, int tipToShowIndex)
		{
			// InitializeComponent never assigns components, so it stays null and Dispose skips
			// disposing it.
			components = null;
			
			myTips = tips;
			myCurrentTipIndex = tipToShowIndex;

			WindowUtil.SetParentWindow(this, UIManager.Instance.GetMainWindow());
			InitializeComponent();
			Icon = Resources.ResourceLoader.GetIcon("MelbeTra.ico");

			// The label image is loaded from resources here, after InitializeComponent, with
			// layout suspended while the image and its alignment change.
			SuspendLayout();
			label1.Image = Resources.ResourceLoader.GetImage("tip.gif");
			label1.ImageAlign = ContentAlignment.MiddleLeft;
			ResumeLayout();
			
			UpdateControls();

			// Closes the dialog when the shell shuts down, so it does not outlive the session.
			Shell.Instance.ShutdownEvent += new ShutdownEventHandler(Close);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			try
			{
				// Changing ShowInTaskbar on a created form can recreate its handle; any failure
				// here is ignored.
				ShowInTaskbar = false;
			}
			catch(Exception){}
		}

		protected override void OnActivated(EventArgs e)
		{
			// UIManager positions the form on every activation, before the base class raises
			// Activated.
			UIManager.Instance.TopLeftCorner(this);
			base.OnActivated (e);
		}

		private void UpdateControls()
		{
			// Disabling the buttons at the ends keeps the index within the array. For example,
			// with 3 tips at index 2, Next is disabled and Previous is enabled.
			myNextTipButton.Enabled = myCurrentTipIndex < myTips.Length-1;        
			myPrevTipButton.Enabled = myCurrentTipIndex > 0;
			
			string url = CurrentTip.FetchUrl();
			// A boxed value passed for the optional browser navigation arguments.
			object emptyParm = 0;
			myBrowser.Navigate( url, ref emptyParm, ref emptyParm, ref emptyParm, ref emptyParm );
		}
		
		private void ReleaseCurrentTip()
		{
			CurrentTip.ReleaseUrl();
		}

		private Tip CurrentTip
		{
			get
			{
				// There is no bounds check here, so an index outside the array throws.
				return myTips[myCurrentTipIndex];
			}
		}
		protected override void Dispose( bool disposing )
		{
			// Runs whether or not disposing is true, so the shown tip's URL is always released.
			ReleaseCurrentTip();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TipsForm));
			this.myCloseButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.myBrowser = new AxSHDocVw.AxWebBrowser();
			this.myNextTipButton = new System.Windows.Forms.Button();
			this.myPrevTipButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.myBrowser)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// myCloseButton
			// 
			this.myCloseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.myCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCloseButton.Location = new System.Drawing.Point(608, 408);
			this.myCloseButton.Name = "myCloseButton";
			this.myCloseButton.TabIndex = 0;
			this.myCloseButton.Text = "Close";
			this.myCloseButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Location = new System.Drawing.Point(24, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(304, 32);
			this.label1.TabIndex = 2;
			this.label1.Text = "Cool feature! Try to use it ...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// myBrowser
			// 
			this.myBrowser.ContainingControl = this;
			this.myBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.myBrowser.Enabled = true;
			this.myBrowser.Location = new System.Drawing.Point(0, 0);
			this.myBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("myBrowser.OcxState")));
			this.myBrowser.Size = new System.Drawing.Size(663, 342);
			this.myBrowser.TabIndex = 3;
			// 
			// myNextTipButton
			// 
			this.myNextTipButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.myNextTipButton.Location = new System.Drawing.Point(520, 408);
			this.myNextTipButton.Name = "myNextTipButton";
			this.myNextTipButton.TabIndex = 4;
			this.myNextTipButton.Text = "Next Tip";
			this.myNextTipButton.Click += new System.EventHandler(this.OnNextTipButtonClick);
			// 
			// myPrevTipButton
			// 
			this.myPrevTipButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.myPrevTipButton.Location = new System.Drawing.Point(432, 408);
			this.myPrevTipButton.Name = "myPrevTipButton";
			this.myPrevTipButton.TabIndex = 5;
			this.myPrevTipButton.Text = "Previous Tip";
			this.myPrevTipButton.Click += new System.EventHandler(this.OnPrevButtonClick);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.myBrowser);
			this.panel1.Location = new System.Drawing.Point(19, 46);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(663, 342);
			this.panel1.TabIndex = 6;
			// 
			// TipsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(700, 445);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.myPrevTipButton);
			this.Controls.Add(this.myNextTipButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.myCloseButton);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TipsForm";
			this.ShowInTaskbar = false;
			this.Text = "MelbeTra Tip";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TipsForm_KeyDown_1);
			((System.ComponentModel.ISupportInitialize)(this.myBrowser)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void OnCloseButtonClick(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion

		private void OnNextTipButtonClick(object sender, System.EventArgs e)
		{
			// Must release before the index moves, because ReleaseCurrentTip acts on CurrentTip.
			ReleaseCurrentTip();
			myCurrentTipIndex++;
			UpdateControls();
		}

		private void OnPrevButtonClick(object sender, System.EventArgs e)
		{
			ReleaseCurrentTip();
			// Previous is disabled at index 0 by UpdateControls, so this decrement cannot take the
			// index below zero.
			myCurrentTipIndex--;
			UpdateControls();
		}
        
		Rectangle IWindow.Bounds			{ get { return Bounds; } }
		private Tip[]	   myTips;
		private int		   myCurrentTipIndex;
		private Button		myCloseButton;
		private Label label1;
		private AxSHDocVw.AxWebBrowser myBrowser;
		private Button myNextTipButton;
		private Button myPrevTipButton;
		private Panel panel1;
		private System.ComponentModel.Container components;


        /// <summary>
        /// KeyPreview is set in InitializeComponent, which lets the form see Escape before the
        /// focused child control does.
        /// </summary>
        private void TipsForm_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) 
            {
                Close();
            }
        }

	}
}
