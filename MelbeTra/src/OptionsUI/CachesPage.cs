/*
 * Options page where the user picks where system caches and solution caches are stored, each from
 * three radio buttons: two fixed locations or a custom directory. InitializeUI reads the stored
 * choices and directories from PersistenceUtil into the controls. OnOk maps the checked buttons
 * back to enum values and writes them, with the text box paths, through PersistenceUtil. Both pass
 * the solution captured in OnActivated, so OnActivated has to run first. Checking or unchecking
 * each group's third button enables or disables that group's label, path box and browse button.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra.OptionsUI
{
	public class CachesPage : System.Windows.Forms.UserControl, IOptionPage
	{
		private RadioButton mySystemRB1;
		private RadioButton mySystemRB2;
		private RadioButton mySystemRB3;
		private TextBox mySystemTextBox;
		private Button mySystemButton;
		private Label mySystemLbl;
		private Button mySolutionButton;
		private RadioButton mySolutionRB1;
		private RadioButton mySolutionRB2;
		private RadioButton mySolutionRB3;
		private Label mySolutionLbl;
		private TextBox mySolutionTextBox;
		private GroupBox mySystemBox;
		private GroupBox mySolutionBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays null until OnActivated runs, and is then handed to every solution-cache read and
		/// write in InitializeUI and OnOk.
		/// </summary>
		private ISolution mySolution = null;

		public CachesPage()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		private void InitializeComponent()
		{
			this.mySystemBox = new System.Windows.Forms.GroupBox();
			this.mySystemLbl = new System.Windows.Forms.Label();
			this.mySystemButton = new System.Windows.Forms.Button();
			this.mySystemTextBox = new System.Windows.Forms.TextBox();
			this.mySystemRB3 = new System.Windows.Forms.RadioButton();
			this.mySystemRB2 = new System.Windows.Forms.RadioButton();
			this.mySystemRB1 = new System.Windows.Forms.RadioButton();
			this.mySolutionBox = new System.Windows.Forms.GroupBox();
			this.mySolutionButton = new System.Windows.Forms.Button();
			this.mySolutionTextBox = new System.Windows.Forms.TextBox();
			this.mySolutionLbl = new System.Windows.Forms.Label();
			this.mySolutionRB3 = new System.Windows.Forms.RadioButton();
			this.mySolutionRB2 = new System.Windows.Forms.RadioButton();
			this.mySolutionRB1 = new System.Windows.Forms.RadioButton();
			this.mySystemBox.SuspendLayout();
			this.mySolutionBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// mySystemBox
			// 
			this.mySystemBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.mySystemBox.Controls.Add(this.mySystemLbl);
			this.mySystemBox.Controls.Add(this.mySystemButton);
			this.mySystemBox.Controls.Add(this.mySystemTextBox);
			this.mySystemBox.Controls.Add(this.mySystemRB3);
			this.mySystemBox.Controls.Add(this.mySystemRB2);
			this.mySystemBox.Controls.Add(this.mySystemRB1);
			this.mySystemBox.Location = new System.Drawing.Point(8, 8);
			this.mySystemBox.Name = "mySystemBox";
			this.mySystemBox.Size = new System.Drawing.Size(456, 128);
			this.mySystemBox.TabIndex = 9;
			this.mySystemBox.TabStop = false;
			this.mySystemBox.Text = "System Caches Location";
			// 
			// mySystemLbl
			// 
			this.mySystemLbl.Enabled = false;
			this.mySystemLbl.Location = new System.Drawing.Point(16, 96);
			this.mySystemLbl.Name = "mySystemLbl";
			this.mySystemLbl.Size = new System.Drawing.Size(136, 16);
			this.mySystemLbl.TabIndex = 5;
			this.mySystemLbl.Text = "Select directory:";
			this.mySystemLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mySystemButton
			// 
			this.mySystemButton.Enabled = false;
			this.mySystemButton.Location = new System.Drawing.Point(368, 96);
			this.mySystemButton.Name = "mySystemButton";
			this.mySystemButton.Size = new System.Drawing.Size(23, 23);
			this.mySystemButton.TabIndex = 4;
			this.mySystemButton.Text = "...";
			this.mySystemButton.Click += new System.EventHandler(this.mySystemButton_Click);
			// 
			// mySystemTextBox
			// 
			this.mySystemTextBox.Enabled = false;
			this.mySystemTextBox.Location = new System.Drawing.Point(160, 96);
			this.mySystemTextBox.Name = "mySystemTextBox";
			this.mySystemTextBox.Size = new System.Drawing.Size(200, 20);
			this.mySystemTextBox.TabIndex = 3;
			this.mySystemTextBox.Text = "System caches location";
			// 
			// mySystemRB3
			// 
			this.mySystemRB3.Location = new System.Drawing.Point(16, 72);
			this.mySystemRB3.Name = "mySystemRB3";
			this.mySystemRB3.Size = new System.Drawing.Size(424, 24);
			this.mySystemRB3.TabIndex = 2;
			this.mySystemRB3.Text = "Custom";
			this.mySystemRB3.CheckedChanged += new System.EventHandler(this.mySystemRB3_CheckedChanged);
			// 
			// mySystemRB2
			// 
			this.mySystemRB2.Location = new System.Drawing.Point(16, 48);
			this.mySystemRB2.Name = "mySystemRB2";
			this.mySystemRB2.Size = new System.Drawing.Size(424, 24);
			this.mySystemRB2.TabIndex = 1;
			this.mySystemRB2.Text = "Under MelbeTra installation folder";
			// 
			// mySystemRB1
			// 
			this.mySystemRB1.Location = new System.Drawing.Point(16, 24);
			this.mySystemRB1.Name = "mySystemRB1";
			this.mySystemRB1.Size = new System.Drawing.Size(424, 24);
			this.mySystemRB1.TabIndex = 0;
			this.mySystemRB1.Text = "Under user settings folder";
			// 
			// mySolutionBox
			// 
			this.mySolutionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.mySolutionBox.Controls.Add(this.mySolutionButton);
			this.mySolutionBox.Controls.Add(this.mySolutionTextBox);
			this.mySolutionBox.Controls.Add(this.mySolutionLbl);
			this.mySolutionBox.Controls.Add(this.mySolutionRB3);
			this.mySolutionBox.Controls.Add(this.mySolutionRB2);
			this.mySolutionBox.Controls.Add(this.mySolutionRB1);
			this.mySolutionBox.Location = new System.Drawing.Point(8, 144);
			this.mySolutionBox.Name = "mySolutionBox";
			this.mySolutionBox.Size = new System.Drawing.Size(456, 144);
			this.mySolutionBox.TabIndex = 10;
			this.mySolutionBox.TabStop = false;
			this.mySolutionBox.Text = "Solution Caches Location";
			// 
			// mySolutionButton
			// 
			this.mySolutionButton.Enabled = false;
			this.mySolutionButton.Location = new System.Drawing.Point(368, 96);
			this.mySolutionButton.Name = "mySolutionButton";
			this.mySolutionButton.Size = new System.Drawing.Size(24, 23);
			this.mySolutionButton.TabIndex = 6;
			this.mySolutionButton.Text = "...";
			this.mySolutionButton.Click += new System.EventHandler(this.mySolutionButton_Click);
			// 
			// mySolutionTextBox
			// 
			this.mySolutionTextBox.Enabled = false;
			this.mySolutionTextBox.Location = new System.Drawing.Point(160, 96);
			this.mySolutionTextBox.Name = "mySolutionTextBox";
			this.mySolutionTextBox.Size = new System.Drawing.Size(200, 20);
			this.mySolutionTextBox.TabIndex = 5;
			this.mySolutionTextBox.Text = "Solution caches location";
			// 
			// mySolutionLbl
			// 
			this.mySolutionLbl.Enabled = false;
			this.mySolutionLbl.Location = new System.Drawing.Point(16, 96);
			this.mySolutionLbl.Name = "mySolutionLbl";
			this.mySolutionLbl.Size = new System.Drawing.Size(136, 23);
			this.mySolutionLbl.TabIndex = 4;
			this.mySolutionLbl.Text = "Select directory:";
			this.mySolutionLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mySolutionRB3
			// 
			this.mySolutionRB3.Location = new System.Drawing.Point(16, 72);
			this.mySolutionRB3.Name = "mySolutionRB3";
			this.mySolutionRB3.Size = new System.Drawing.Size(424, 24);
			this.mySolutionRB3.TabIndex = 3;
			this.mySolutionRB3.Text = "Custom";
			this.mySolutionRB3.CheckedChanged += new System.EventHandler(this.mySolutionRB3_CheckedChanged);
			// 
			// mySolutionRB2
			// 
			this.mySolutionRB2.Location = new System.Drawing.Point(16, 48);
			this.mySolutionRB2.Name = "mySolutionRB2";
			this.mySolutionRB2.Size = new System.Drawing.Size(424, 24);
			this.mySolutionRB2.TabIndex = 2;
			this.mySolutionRB2.Text = "Use the same folder as system caches";
			// 
			// mySolutionRB1
			// 
			this.mySolutionRB1.Location = new System.Drawing.Point(16, 24);
			this.mySolutionRB1.Name = "mySolutionRB1";
			this.mySolutionRB1.Size = new System.Drawing.Size(424, 24);
			this.mySolutionRB1.TabIndex = 1;
			this.mySolutionRB1.Text = "Under solution folder";
			// 
			// CachesPage
			// 
			this.Controls.Add(this.mySolutionBox);
			this.Controls.Add(this.mySystemBox);
			this.Name = "CachesPage";
			this.Size = new System.Drawing.Size(472, 296);
			this.mySystemBox.ResumeLayout(false);
			this.mySolutionBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IOptionPage implementation

		public UserControl Control
		{
			get { return this; }
		}

		public void OnActivated(bool activated)
		{
		  // Reads the current solution whatever the value of activated, so deactivation refreshes
		  // it too.
		  mySolution = Shell.Instance.ProjectManager.GetCurrentSolution();
		}

		public void OnOk()
		{
			// The initial value is kept if no button in the group is checked, so the page falls
			// back to the user settings folder.
			PersistenceUtil.SystemCachesLocation systemCachesLocation = PersistenceUtil.SystemCachesLocation.UserHome;

			if (mySystemRB1.Checked)
				systemCachesLocation = PersistenceUtil.SystemCachesLocation.UserHome;

			if (mySystemRB2.Checked)
				systemCachesLocation = PersistenceUtil.SystemCachesLocation.ProductHome;

			if (mySystemRB3.Checked)
			systemCachesLocation = PersistenceUtil.SystemCachesLocation.Custom;

			// The text box path is passed whatever option is chosen, not only with Custom.
			PersistenceUtil.SetSystemCachesLocation(systemCachesLocation, mySystemTextBox.Text);

			// As above, none checked falls back to the solution folder.
			PersistenceUtil.SolutionCachesLocation solutionCachesLocation = PersistenceUtil.SolutionCachesLocation.InSolutionFolder;

			if (mySolutionRB1.Checked)
				solutionCachesLocation = PersistenceUtil.SolutionCachesLocation.InSolutionFolder;

			if (mySolutionRB2.Checked)
				solutionCachesLocation = PersistenceUtil.SolutionCachesLocation.SameAsSystemCaches;
			
			if (mySolutionRB3.Checked)
				solutionCachesLocation = PersistenceUtil.SolutionCachesLocation.Custom;

			PersistenceUtil.SetSolutionCachesLocation(mySolution, solutionCachesLocation, mySolutionTextBox.Text);
		}

		public void InitializeUI()
		{
			// A value that matches none of the cases leaves the buttons as they were.
			switch (PersistenceUtil.GetSystemCachesLocation())
			{
				case PersistenceUtil.SystemCachesLocation.UserHome:
				mySystemRB1.Checked = true;
				mySystemRB2.Checked = false;
				mySystemRB3.Checked = false;
					break;
				case PersistenceUtil.SystemCachesLocation.ProductHome:
				mySystemRB1.Checked = false;
				mySystemRB2.Checked = true;
				mySystemRB3.Checked = false;
					break;
				case PersistenceUtil.SystemCachesLocation.Custom:
				mySystemRB1.Checked = false;
				mySystemRB2.Checked = false;
				mySystemRB3.Checked = true;
					break;
			}

			// Setting Checked to the value it already holds raises no CheckedChanged, so the
			// handler is called directly to bring the enabled state of the custom-path controls
			// into line.
			mySystemRB3_CheckedChanged(null, null);

			mySystemTextBox.Text = PersistenceUtil.GetSystemCachesDirectory();

			switch (PersistenceUtil.GetSolutionCachesLocation(mySolution))
			{
				case PersistenceUtil.SolutionCachesLocation.InSolutionFolder:
					mySolutionRB1.Checked = true;
					mySolutionRB2.Checked = false;
					mySolutionRB3.Checked = false;
					break;
				case PersistenceUtil.SolutionCachesLocation.SameAsSystemCaches:
					mySolutionRB1.Checked = false;
					mySolutionRB2.Checked = true;
					mySolutionRB3.Checked = false;
					break;
				case PersistenceUtil.SolutionCachesLocation.Custom:
					mySolutionRB1.Checked = false;
					mySolutionRB2.Checked = false;
					mySolutionRB3.Checked = true;
					break;
			}

			mySolutionTextBox.Text = PersistenceUtil.GetSolutionCachesDirectory(mySolution);

			// Same reason as for the system group: the enabled state must follow the loaded choice
			// even when Checked did not change.
			mySolutionRB3_CheckedChanged(null, null);
		}
		#endregion

		#region mySystem browse
		/// <summary>
		/// Opens the dialog at the path already in the box and writes back only on OK, so Cancel
		/// leaves the text untouched.
		/// </summary>
		private void ShowFolderBrowser(TextBox textBox)
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			folderBrowserDialog.SelectedPath = textBox.Text;
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				textBox.Text = folderBrowserDialog.SelectedPath;
		}
		#endregion

		#region Events
		private void mySystemButton_Click(object sender, System.EventArgs e)
		{
			ShowFolderBrowser(mySystemTextBox);
		}

		private void mySolutionButton_Click(object sender, System.EventArgs e)
		{
			ShowFolderBrowser(mySolutionTextBox);
		}

		private void mySystemRB3_CheckedChanged(object sender, System.EventArgs e)
		{
			// The path controls are usable only while Custom is checked, e.g. choosing the
			// installation folder greys out the box and the button.
			bool enabled = mySystemRB3.Checked;

			mySystemButton.Enabled = enabled;
			mySystemLbl.Enabled = enabled;
			mySystemTextBox.Enabled = enabled;
		}

		private void mySolutionRB3_CheckedChanged(object sender, System.EventArgs e)
		{
			bool enabled = mySolutionRB3.Checked;

			mySolutionButton.Enabled = enabled;
			mySolutionTextBox.Enabled = enabled;
			mySolutionLbl.Enabled = enabled;
		}
		#endregion
	}
}
