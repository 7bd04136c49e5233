using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
	public class TabStripControl : UserControl
	{
		private Panel myContentPanel;
		private TabStrip myTabStrip;

		private Control myCurrentControl;
		private Control myEmptyControl;

		private TabStripPageAlignment myAlignment;

		public TabStripControl()
		{
			InitializeComponent();
		}

		public ITooltipInfo GetTooltip(Point point)
		{
			return myTabStrip.GetTooltip(point);
		}

		public Control EmptyControl
		{
      get { return myEmptyControl; }
		  set
		  {
		    if (myEmptyControl == value)
		      return;

		    myEmptyControl = value;
		    if (myCurrentControl == null)
		      ActiveContentChanged(this, EventArgs.Empty);
		  }
		}

	  public Padding PagePadding
		{
			get { return myTabStrip.PagePadding; }
			set { myTabStrip.PagePadding = value; }
		}

		public TabStripPageAlignment PageAlignment
		{
			get { return myAlignment; }
			set
			{
				myAlignment = value;
				switch (myAlignment)
				{
					case TabStripPageAlignment.Top:
						myTabStrip.Dock = DockStyle.Top;
						myTabStrip.Padding = new Padding(0, 3, 0, 0);
						myContentPanel.Padding = new Padding(1, 0, 1, 1);
						break;

					case TabStripPageAlignment.Bottom:
						myTabStrip.Dock = DockStyle.Bottom;
						myTabStrip.Padding = new Padding(0, 0, 0, 3);
						myContentPanel.Padding = new Padding(1, 1, 1, 0);
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public bool ShrinkToFit
		{
			get { return myTabStrip.ShrinkToFit; }
			set { myTabStrip.ShrinkToFit = value; }
		}

	  public bool CloseOnMiddleClick
	  {
      get { return myTabStrip.CloseOnMiddleClick; }
      set { myTabStrip.CloseOnMiddleClick = value; }
	  }

		public TabStripPageCollection Pages
		{
			get { return myTabStrip.Pages; }
		}

		public TabStripPage ActivePage
		{
			get { return myTabStrip.ActivePage; }
			set { myTabStrip.ActivePage = value; }
		}

		public event EventHandler ActivePageChanged
		{
			add { myTabStrip.ActivePageChanged += value; }
			remove { myTabStrip.ActivePageChanged -= value; }
		}

		public event EventHandler ActivePageContentChanged
		{
			add { myTabStrip.ActivePageContentChanged += value; }
			remove { myTabStrip.ActivePageContentChanged -= value; }
		}

	  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	  {
	    if (myTabStrip.ProcessCmdKey(keyData))
	      return true;

      return base.ProcessCmdKey(ref msg, keyData);
	  }

	  private void InitializeComponent()
		{
			myTabStrip = new TabStrip();
			myContentPanel = new Panel();
			SuspendLayout();
			myTabStrip.Dock = DockStyle.Top;
			myTabStrip.Location = new Point(0, 0);
			myTabStrip.Name = "myTabStrip";
			myTabStrip.PagePadding = new Padding(4);
			myTabStrip.ShrinkToFit = false;
			myTabStrip.Size = new Size(445, 24);
			myTabStrip.TabIndex = 0;
			myTabStrip.Text = "myTabStrip";
			myTabStrip.ActivePageChanged += ActiveContentChanged;
			myTabStrip.ActivePageContentChanged += ActiveContentChanged;
			myContentPanel.Dock = DockStyle.Fill;
			myContentPanel.Location = new Point(0, 24);
			myContentPanel.Name = "myContentPanel";
			myContentPanel.Size = new Size(445, 299);
			myContentPanel.TabIndex = 1;
      myContentPanel.BackColor = SystemColors.ButtonShadow;
      myContentPanel.Padding = new Padding(1, 0, 1, 1);
			Controls.Add(myContentPanel);
			Controls.Add(myTabStrip);
			Name = "TabStripControl";
			Size = new Size(445, 323);
			ResumeLayout(false);
			PerformLayout();
		}

		private void ActiveContentChanged(object sender, EventArgs e)
		{
			Control control = ActivePage != null ? ActivePage.ContentControl : null;
			if (control == null)
				control = myEmptyControl;
			if (control == myCurrentControl)
				return;

			myContentPanel.SuspendLayout();
			if (control != null)
			{
				control.Dock = DockStyle.Fill;
				myContentPanel.Controls.Add(control);
				myContentPanel.Focus();
			}
			if (myCurrentControl != null)
				myContentPanel.Controls.Remove(myCurrentControl);
			myCurrentControl = control;
			myContentPanel.ResumeLayout(true);
		}

    public TabStripPage PointToPage(Point clientPoint)
    {
      Point pt0 = PointToScreen(clientPoint);
      return myTabStrip.PointToPage(myTabStrip.PointToClient(pt0));
    }
	}
}
