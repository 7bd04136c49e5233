/*
 * Two fixed-layout dialogs that gather input and leave acting on it to the caller. Each is built
 * in code in its constructor, with OK and Cancel bound to Enter and Escape. Each runs UpdateState
 * once at the end of the constructor and again on every edit of its key text box, so OK is enabled
 * only while the input is usable. Results are read through properties after the dialog closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// Asks which file (or folder, in folder mode) of the disk to link into which place of the
	/// project; for a folder also whether its subfolders come along, whether the link is kept in
	/// step with the disk, and a mask of the files to leave out.
	/// </summary>
	public class AddToProjectForm : Form
	{
		/// <summary>
		/// Set once in the constructor; it picks between the folder and file checks and between the
		/// two browsers.
		/// </summary>
		private bool myDirectoryMode;
		private Label myPathLabel = new Label();
		private TextBox myPathTextBox = new TextBox();
		private Button myBrowseButton = new Button();
		private Label myProjectPathLabel = new Label();
		private TextBox myProjectPathTextBox = new TextBox();
		private CheckBox myRecursiveCheckBox = new CheckBox();
		private CheckBox myTrackedCheckBox = new CheckBox();
		private Label myExcludeLabel = new Label();
		private TextBox myExcludeTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public AddToProjectForm(string projectPath, bool directoryMode)
		{
			myDirectoryMode = directoryMode;
			myPathLabel.Text = directoryMode ? "&Folder:" : "&File:";
			myPathLabel.Location = new Point(8, 12);
			myPathLabel.AutoSize = true;
			myPathTextBox.Location = new Point(104, 8);
			myPathTextBox.Size = new Size(264, 20);
			// Only the path box is watched; editing the project path or the mask leaves OK as it
			// is.
			myPathTextBox.TextChanged += new EventHandler(UpdateState);
			myBrowseButton.Text = "...";
			myBrowseButton.Location = new Point(372, 8);
			myBrowseButton.Size = new Size(28, 20);
			myBrowseButton.Click += new EventHandler(OnBrowse);
			myProjectPathLabel.Text = "&Project path:";
			myProjectPathLabel.Location = new Point(8, 44);
			myProjectPathLabel.AutoSize = true;
			myProjectPathTextBox.Location = new Point(104, 40);
			myProjectPathTextBox.Size = new Size(296, 20);
			myProjectPathTextBox.Text = projectPath;
			myRecursiveCheckBox.Text = "Include &subfolders";
			myRecursiveCheckBox.Location = new Point(8, 72);
			myRecursiveCheckBox.Size = new Size(200, 24);
			// Subfolders default to on and tracking to off. In file mode the boxes are hidden, but
			// the properties still return these defaults unless changed.
			myRecursiveCheckBox.Checked = true;
			myTrackedCheckBox.Text = "&Keep in step with the disk";
			myTrackedCheckBox.Location = new Point(208, 72);
			myTrackedCheckBox.Size = new Size(200, 24);
			myExcludeLabel.Text = "&Exclude mask:";
			myExcludeLabel.Location = new Point(8, 104);
			myExcludeLabel.AutoSize = true;
			myExcludeTextBox.Location = new Point(104, 100);
			myExcludeTextBox.Size = new Size(296, 20);
			myOKButton.Text = "OK";
			// Giving the buttons a DialogResult closes a dialog shown with ShowDialog with that
			// result, without click handlers.
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(244, 136);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(326, 136);

			// The folder-only options are hidden rather than removed, so the layout is the same in
			// both modes.
			myRecursiveCheckBox.Visible = myTrackedCheckBox.Visible = myExcludeLabel.Visible = myExcludeTextBox.Visible = directoryMode;
			ClientSize = new Size(408, 168);
			Controls.AddRange(new Control[] {myPathLabel, myPathTextBox, myBrowseButton, myProjectPathLabel, myProjectPathTextBox,
				myRecursiveCheckBox, myTrackedCheckBox, myExcludeLabel, myExcludeTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = directoryMode ? "Link Folder" : "Link File";
			// Runs the check once so that OK starts disabled, since the path box is empty at
			// first.
			UpdateState(this, EventArgs.Empty);
		}

		/// <summary>None once the dialog is cancelled.</summary>
		public string FilePath { get { return DialogResult == DialogResult.Cancel ? null : myPathTextBox.Text; } }
		/// <summary>
		/// ProjectPath, ExcludeMask and the flags read the controls as they stand, whatever the
		/// dialog result.
		/// </summary>
		public string ProjectPath { get { return myProjectPathTextBox.Text; } }
		public bool IsRecursively { get { return myRecursiveCheckBox.Checked; } }
		public bool IsTracked { get { return myTrackedCheckBox.Checked; } }
		public string ExcludeMask { get { return myExcludeTextBox.Text; } }

		/// <summary>OK needs an existing file or folder.</summary>
		private void UpdateState(object sender, EventArgs e)
		{
			// FilePath is read here while the dialog is open, so it gives the box's text; an empty
			// box fails both Exists checks.
			myOKButton.Enabled = myDirectoryMode ? Directory.Exists(FilePath) : File.Exists(FilePath);
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			if (myDirectoryMode)
			{
				// Each browser is disposed after use; setting the text raises TextChanged, which
				// rechecks OK.
				using (FolderBrowserDialog dialog = new FolderBrowserDialog())
					if (dialog.ShowDialog(this) == DialogResult.OK)
						myPathTextBox.Text = dialog.SelectedPath;
			}
			else
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
					if (dialog.ShowDialog(this) == DialogResult.OK)
						myPathTextBox.Text = dialog.FileName;
			}
		}
	}

	/// <summary>
	/// Asks for the name (and kind) of a new file in the folder the project item stands for.
	/// </summary>
	public class AddNewItemForm : Form
	{
		/// <summary>
		/// The kinds offered, in list order; FileType returns the chosen string itself, so callers
		/// compare against these texts.
		/// </summary>
		private static readonly string[] ourFileTypes = new string[] {"C# file", "Text file", "XML file"};

		private Label myDirectoryLabel = new Label();
		private TextBox myDirectoryTextBox = new TextBox();
		private Label myNameLabel = new Label();
		private TextBox myNameTextBox = new TextBox();
		private Label myTypeLabel = new Label();
		private ComboBox myTypeCombo = new ComboBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public AddNewItemForm(string directory)
		{
			myDirectoryLabel.Text = "&Folder:";
			myDirectoryLabel.Location = new Point(8, 12);
			myDirectoryLabel.AutoSize = true;
			myDirectoryTextBox.Location = new Point(80, 8);
			myDirectoryTextBox.Size = new Size(288, 20);
			myDirectoryTextBox.Text = directory;
			myNameLabel.Text = "&Name:";
			myNameLabel.Location = new Point(8, 44);
			myNameLabel.AutoSize = true;
			myNameTextBox.Location = new Point(80, 40);
			myNameTextBox.Size = new Size(288, 20);
			myNameTextBox.TextChanged += new EventHandler(UpdateState);
			myTypeLabel.Text = "&Kind:";
			myTypeLabel.Location = new Point(8, 76);
			myTypeLabel.AutoSize = true;
			myTypeCombo.Location = new Point(80, 72);
			myTypeCombo.Size = new Size(288, 21);
			// DropDownList allows only listed kinds, and index 0 selects the first, so FileType is
			// never null.
			myTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			myTypeCombo.Items.AddRange(ourFileTypes);
			myTypeCombo.SelectedIndex = 0;
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(212, 108);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(294, 108);

			ClientSize = new Size(376, 140);
			Controls.AddRange(new Control[] {myDirectoryLabel, myDirectoryTextBox, myNameLabel, myNameTextBox, myTypeLabel, myTypeCombo, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			// CenterParent centres the dialog on its owner when it is shown with ShowDialog.
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add New File";
			UpdateState(this, EventArgs.Empty);
		}

		/// <summary>
		/// The folder can be edited in the dialog, so callers read it back rather than keep the
		/// value they passed in.
		/// </summary>
		public string FileDirectory { get { return myDirectoryTextBox.Text; } }
		public string FileName { get { return myNameTextBox.Text; } }
		public string FileType { get { return (string) myTypeCombo.SelectedItem; } }

		private void UpdateState(object sender, EventArgs e)
		{
			// OK needs a non-empty name with no characters invalid in file names; the folder is
			// not checked. For example, on Windows "a:b.cs" is refused because of the colon.
			myOKButton.Enabled = FileName.Length > 0 && FileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}
	}
}
