using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra;

namespace MelbeTra
{
	public class GotoByNameForm : FormOwnedByMainWindow
	{
		/// <summary>
		/// Delay in milliseconds before hiding, giving focus time to settle on one of the two
		/// forms.
		/// </summary>
		private const int DELAY = 200;

		private System.Windows.Forms.TextBox myTextBox;
		private System.Windows.Forms.Label myLabel;

		/// <summary>
		/// One shared form is reused for every model; GetInstance resets it instead of creating a
		/// new one.
		/// </summary>
		private static GotoByNameForm ourInstance = null;
		/// <summary>
		/// Normal text color captured once, used to restore the box after a red no-match state.
		/// </summary>
		private static Color ourForeColor;
		private System.Windows.Forms.CheckBox myCheckBox;

		private GotoByNameModel myModel;
		private bool myInitializing;

		private Alarm myAlarm;

		private void HideAction()
		{
			//  1. To hide any of them when this window becomes inactive simply submit
			//     a request to hide them if focus moved from auxiliary window to main
			if (( Form.ActiveForm != AuxiliaryForm ) && ( Form.ActiveForm != this ))
			{
				// If we did the check, but don't cancel a delayed request, we'll get
				// inconsistency that while we see the dialog active, it may disappear
				// while the active window is inactive
				AuxiliaryForm.Visible = false;
				// Both forms are hidden together so the list never stays visible without this
				// input box.
				Visible = false;
			}
			//  2. To hide both plate and window simultaneously they should both
			//     cancel all previous requests (not only on Step 1) to guarantee synchronism.
			myAlarm.CancelAllRequests();
		}

		private void InvokeHide()
		{
			//  3. To hide both of them simultaneously we need to submit request with
			//     a delay to guarantee synchronism. Otherwise when focus moves from one
			//     control to another (for example from edit box to check box) one form
			//     will be hidden while other will wait still active.


			// Cancel any previous actions
			myAlarm.CancelAllRequests();

			// Hiding is deferred; a later call cancels and restarts the timer, so only the last
			// request runs.
			myAlarm.AddRequest(new AlarmRequest(HideAction), DELAY);
		}

		private void InitializeInstance(GotoByNameModel model)
		{
			// Guards the checkbox handler so setting Checked here does not call back into the
			// model.
			myInitializing = true;

			myModel = model;
			myLabel.Text = model.HeaderText;
			myCheckBox.Text = model.CheckBoxText;
			myCheckBox.Checked = model.StartChecked;
			// Clearing the text fires TextChanged, which refreshes the list for the new model.
			myTextBox.Text = "";

			myInitializing = false;
		}

		public static GotoByNameForm GetInstance(GotoByNameModel model)
		{
			if (ourInstance == null)
			{
				ourInstance = new GotoByNameForm();

				// Read from a freshly created form, before any red color is applied.
				ourForeColor = ourInstance.ForeColor;
        ourInstance.myAlarm = new Alarm();
			}

			ourInstance.InitializeInstance(model);
			return ourInstance;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private GotoByNameForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Replaces the designer font with a bold copy of it.
			myLabel.Font = new Font(myLabel.Font, FontStyle.Bold);
		}

    private ByNameListForm myAuxiliaryForm;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.myTextBox = new System.Windows.Forms.TextBox();
			this.myLabel = new System.Windows.Forms.Label();
			this.myCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// myTextBox
			// 
			this.myTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.myTextBox.Location = new System.Drawing.Point(4, 27);
			this.myTextBox.Name = "myTextBox";
			this.myTextBox.Size = new System.Drawing.Size(319, 22);
			this.myTextBox.TabIndex = 0;
			this.myTextBox.Text = "";
			this.myTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.myTextBox_KeyDown);
			this.myTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.myTextBox_KeyPress);
			this.myTextBox.TextChanged += new System.EventHandler(this.myTextBox_TextChanged);
			this.myTextBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.myTextBox_MouseWheel);
			// 
			// myLabel
			// 
			this.myLabel.Location = new System.Drawing.Point(4, 3);
			this.myLabel.Name = "myLabel";
			this.myLabel.Size = new System.Drawing.Size(140, 24);
			this.myLabel.TabIndex = 1;
			this.myLabel.Text = "label1";
			this.myLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// myCheckBox
			// 
			this.myCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myCheckBox.Location = new System.Drawing.Point(143, 3);
			this.myCheckBox.Name = "myCheckBox";
			this.myCheckBox.Size = new System.Drawing.Size(180, 24);
			this.myCheckBox.TabIndex = 2;
			this.myCheckBox.TabStop = false;
			this.myCheckBox.Text = "myCheckBox";
			this.myCheckBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.myCheckBox_KeyDown);
			this.myCheckBox.CheckedChanged += new System.EventHandler(this.myCheckBox_CheckedChanged);
			// 
			// GotoByNameForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(326, 52);
			this.ControlBox = false;
			this.Controls.Add(this.myCheckBox);
			this.Controls.Add(this.myLabel);
			this.Controls.Add(this.myTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximumSize = new System.Drawing.Size(326, 52);
			this.MinimumSize = new System.Drawing.Size(326, 52);
			this.Name = "GotoByNameForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "GotoByNameForm";
			this.Activated += new System.EventHandler(this.myForm_Activated);
			this.Deactivate += new System.EventHandler(this.GotoByNameForm_Deactivate);
			this.ResumeLayout(false);

		}
		#endregion

		private void myTextBox_TextChanged(object sender, System.EventArgs e)
		{
			RedrawDependentForm(false);
		}

		private void GotoByNameForm_Deactivate(object sender, System.EventArgs e)
		{
			// If there is needless action, it will be cancelled.
			// Action may be needless for example when user executes find action
			// and activates browse symbols window for that action
			InvokeHide();
		}

		protected override void OnActivated(EventArgs e)
		{
			UIManager.Instance.CenterMainWindow(this);
			// The list form is docked directly under this form after it is centered.
			AuxiliaryForm.Location = new Point(Left, Bottom);

			base.OnActivated (e);
		}

		private void myTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (AuxiliaryForm.HandleKeyDown(e))
			{
				// If there is needless action, it will be cancelled.
				// Action may be needless for example when user presses Esc
				// and the dialog has no changes in data.
				// If there is an action on cancel, it will happen BEFORE the dialogs close by
				// the default handler.
				InvokeHide();
			}
			else
			{
				// Keys the list does not consume are left for the text box to process.
				e.Handled = false;
			}

			// Home and End always move the caret in the text box, even if the list also saw them.
			if ( (e.KeyCode == Keys.Home) || (e.KeyCode == Keys.End) )
			{
				e.Handled = false;
				return;
			}

			if ( (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down) )
			{
				// Up and Down are kept from the text box so they only move the list selection.
				e.Handled = true;
			}
		}

		private void myTextBox_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			AuxiliaryForm.HandleMouseWheeled(e);
		}

		private void myCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!myInitializing)
			{
				myModel.CheckBoxChecked(myCheckBox.Checked);
				RedrawDependentForm(true);
			}
		}

		private void myForm_Activated(object sender, System.EventArgs e)
		{
			BringToFront();
		}
		private void myCheckBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Keys on the checkbox are routed as if typed in the text box, and focus returns
			// there.
			myTextBox_KeyDown(sender, e);
			myTextBox.Focus();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);
				// Paints a raised edge because the form has no border of its own.
				ControlPaint.DrawBorder3D(e.Graphics, e.ClipRectangle, Border3DStyle.Raised);
			}
			catch (Exception exception)
			{
				// Paint failures are logged and swallowed so painting does not throw.
				Logger.LogException(exception);
			}
		}

		private void RedrawDependentForm(bool keepSelection)
		{
			int index = AuxiliaryForm.SelectedIndex;
			// The previous selection is passed only when asked to keep it and one exists; the
			// model may replace or clear it by ref.
			NameListItemDescriptor oldSelectedElement = (keepSelection && index >= 0)
				? (NameListItemDescriptor)AuxiliaryForm.ElementByIndex(index)
				: null;

			if (AuxiliaryForm.ShowList((IListItemDescriptor[])myModel.GetFilteredItems(myTextBox.Text, ref oldSelectedElement)))
			{
				myTextBox.ForeColor = ourForeColor;
			}
			else
			{
				// Red text marks a filter that the list reports it could not show.
				myTextBox.ForeColor = Color.Red;
			}

			if (oldSelectedElement != null)
			{
				AuxiliaryForm.SelectDescriptor(oldSelectedElement);
			}

			// this form's method HandleActive doesn't work when mouse is used to activate main window
			myTextBox.Focus();
		}

		internal bool GotoThisSelectedItem(NameListItemDescriptor selectedItem)
		{
			return myModel.GotoSelectedItem(selectedItem);
		}

		internal void HandleKeyPressed(object sender, KeyPressEventArgs args)
		{
			myTextBox.Focus();

			// If args.Handled is true, ListView's OnKeyPress will be not executed
			args.Handled = true;
		}

		void myTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Character 27 is Escape; marking it handled stops the text box from acting on it, as
			// the list handles closing.
			if (e.KeyChar == Convert.ToChar(27))
			{
				e.Handled = true;
			}
		}

    private ByNameListForm AuxiliaryForm
    {
      get
      {
        // The list form is fetched lazily once and cached for this form's lifetime.
        if (myAuxiliaryForm == null)
          myAuxiliaryForm = (ByNameListForm)UIManager.Instance.GetForm(typeof(ByNameListForm), this);
        return myAuxiliaryForm;
      }
    }
	}
}
