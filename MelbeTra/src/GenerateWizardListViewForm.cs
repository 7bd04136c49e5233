/*
 * Extends the list-view dialog into a three-step wizard by adding Previous and Next buttons and
 * keeping the current step in myState. Each click moves the step by one and then calls
 * UpdateButtons, which decides which buttons are enabled. The inherited OK button is relabelled
 * Finish and is enabled only while the model reports Complete.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MelbeTra
{
    public class GenerateWizardListViewForm : GenerateListViewForm
	{
        private Button myBtPrev;
        private Button myBtNext;

        private GenerateAction.GenerateModel myModel;
        private State myState;

		private Container components = null;

		/// <summary>
		/// The step handlers use ++ and --, so these values must stay consecutive, from 0 to 2, in
		/// wizard order.
		/// </summary>
		private enum State
		{
			EQUALS=0,
			GETHASHCODE=1,
			NOTNULL=2
		}

        internal GenerateWizardListViewForm(string text, string label, GenerateAction.GenerateModel model) : base(text, label, true, true, false)
        {
            InitializeComponent();

            this.myModel = model;
            this.myState = State.EQUALS;

            this.UpdateButtons();
        }
        public GenerateWizardListViewForm()
            : this("<DESIGN>", "<LIST CONTENTS>", null) {
        }

		protected override void Dispose(bool disposing)
		{

			if (disposing && this.components!=null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() 
		{
            this.myBtPrev = new Button();
            this.myBtNext = new Button();
            this.SuspendLayout();

            this.myBtOK.Enabled = false;
            this.myBtOK.Location = new System.Drawing.Point(232, 320);
            this.myBtOK.Name = "myBtOK";
            this.myBtOK.Text = "&Finish";

            this.myBtCancel.Location = new System.Drawing.Point(312, 320);
            this.myBtCancel.Name = "myBtCancel";
            this.myBtCancel.Text = "&Cancel";

            this.myBottomSplitter.Name = "myBottomSplitter";
            this.myBottomSplitter.Size = new System.Drawing.Size(392, 40);

            this.mySort.Location = new System.Drawing.Point(248, 0);
            this.mySort.Name = "mySort";

            this.myListLbl.Name = "myListLbl";

            this.myTopSplitter.Name = "myTopSplitter";
            this.myTopSplitter.Size = new System.Drawing.Size(392, 24);

            this.myItems.Name = "myItems";
            this.myItems.Size = new System.Drawing.Size(392, 286);

            this.myBtPrev.Location = new System.Drawing.Point(8, 320);
            this.myBtPrev.Name = "myBtPrev";
            this.myBtPrev.TabIndex = 0;
            this.myBtPrev.Text = "&Previous";
            this.myBtPrev.Click += new EventHandler(this.myBtPrev_Click);

            this.myBtNext.Location = new System.Drawing.Point(88, 320);
            this.myBtNext.Name = "myBtNext";
            this.myBtNext.TabIndex = 1;
            this.myBtNext.Text = "&Next";
            this.myBtNext.Click += new EventHandler(this.myBtNext_Click);

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(392, 350);
            this.Controls.Add(this.myBtNext);
            this.Controls.Add(this.myBtPrev);
            this.MinimumSize = new System.Drawing.Size(320, 150);
            this.Name = "GenerateWizardListViewForm";
            this.Text = "GenerateWizardListViewForm";

            this.Controls.SetChildIndex(this.myBottomSplitter, 0);
            this.Controls.SetChildIndex(this.myTopSplitter, 0);
            this.Controls.SetChildIndex(this.myItems, 0);
            this.Controls.SetChildIndex(this.myListLbl, 0);
            this.Controls.SetChildIndex(this.mySort, 0);
            this.Controls.SetChildIndex(this.myBtPrev, 0);
            this.Controls.SetChildIndex(this.myBtNext, 0);
            this.Controls.SetChildIndex(this.myBtCancel, 0);
            this.Controls.SetChildIndex(this.myBtOK, 0);
            this.ResumeLayout(false);
        }
		#endregion

        private void UpdateButtons()
        {
            // Previous is off on the first step and Next on the last, so the handlers never leave
            // the three defined steps. Example: from EQUALS (0), Next gives GETHASHCODE (1), which
            // enables both buttons.
            this.myBtPrev.Enabled = this.myState!=State.EQUALS;
            this.myBtNext.Enabled = this.myState!=State.NOTNULL;

            // Finish is enabled if myModel.Complete
            this.myBtOK.Enabled = this.myModel.Complete;
        }

        public void myBtPrev_Click(object sender, EventArgs args)
        {
            this.myState--;
            this.UpdateButtons();
        }
        public void myBtNext_Click(object sender, EventArgs args)
        {
            this.myState++;
            this.UpdateButtons();
        }
	}
}
