/*
 * Two dialogs. The first builds a two-level check-box tree from an ordered list of type
 * descriptors and a table mapping each of them to its member descriptors. It shows the tree
 * modally and afterwards returns the checked member descriptors; checking or unchecking a type
 * node pushes that state down to its members, not up. The second edits the file name held by a
 * move-type refactoring: OK is enabled only for a trimmed, non-empty name without invalid
 * file-name characters, and a click on OK writes the trimmed name back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// Chooses the members to override, grouped under the types that declare them (checking a type
	/// checks its members), and whether their XML documentation is copied too. The access rights of
	/// overrides come from the members, so there is no choice of them.
	/// </summary>
	public class GenerateOverridableListViewForm : Form
	{
		private Label myLabel = new Label();
		private TreeView myTree = new TreeView();
		private CheckBox myKeepXmlDocCheckBox = new CheckBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();
		/// <summary>
		/// True while OnAfterCheck sets child checks, since each of those assignments raises
		/// AfterCheck again and must not be handled as a user change.
		/// </summary>
		private bool myUpdatingChecks;

		public GenerateOverridableListViewForm(string caption, string label)
		{
			myLabel.Text = label;
			myLabel.Location = new Point(8, 8);
			myLabel.AutoSize = true;
			myTree.Location = new Point(8, 28);
			myTree.Size = new Size(376, 260);
			myTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myTree.CheckBoxes = true;
			myTree.AfterCheck += new TreeViewEventHandler(OnAfterCheck);
			myKeepXmlDocCheckBox.Text = "Copy &XML documentation";
			myKeepXmlDocCheckBox.Location = new Point(8, 296);
			myKeepXmlDocCheckBox.Size = new Size(200, 24);
			myKeepXmlDocCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(228, 296);
			myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(310, 296);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(392, 328);
			Controls.AddRange(new Control[] {myLabel, myTree, myKeepXmlDocCheckBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
		}

		public bool KeepXMLDocChecked
		{
			get { return myKeepXmlDocCheckBox.Checked; }
			set { myKeepXmlDocCheckBox.Checked = value; }
		}

		/// <summary>Overrides keep the access rights of the members they override.</summary>
		public string ComboSelection
		{
			get { return null; }
		}

		/// <summary>
		/// Shows each type (in the given order) with its members, nothing checked, and waits for the
		/// user.
		/// </summary>
		public DialogResult ShowTree(Hashtable classToMembers, ArrayList classes)
		{
			myTree.BeginUpdate();
			// Clearing first means a second call rebuilds the tree and drops any earlier checks.
			myTree.Nodes.Clear();
			foreach (IListItemDescriptor typeDescriptor in classes)
			{
				TreeNode typeNode = new TreeNode(typeDescriptor.RichText.Text);
				typeNode.Tag = typeDescriptor;
				// Each type in classes must have an ArrayList in classToMembers; a missing key
				// gives null and the foreach throws.
				foreach (IListItemDescriptor memberDescriptor in (ArrayList) classToMembers[typeDescriptor])
				{
					TreeNode memberNode = new TreeNode(memberDescriptor.RichText.Text);
					memberNode.Tag = memberDescriptor;
					typeNode.Nodes.Add(memberNode);
				}
				myTree.Nodes.Add(typeNode);
			}
			// Expanded so every member is visible without opening its type.
			myTree.ExpandAll();
			myTree.EndUpdate();
			return ShowDialog();
		}

		/// <summary>The checked members, in tree order.</summary>
		public IListItemDescriptor[] SelectedLeafs()
		{
			ArrayList result = new ArrayList();
			// Only member nodes are read; type nodes are never returned. The order is that of
			// classes, then of each member list.
			foreach (TreeNode typeNode in myTree.Nodes)
				foreach (TreeNode memberNode in typeNode.Nodes)
					if (memberNode.Checked)
						result.Add(memberNode.Tag);
			return (IListItemDescriptor[]) result.ToArray(typeof (IListItemDescriptor));
		}

		private void OnAfterCheck(object sender, TreeViewEventArgs e)
		{
			// Member nodes have no children and return here. For a type with three members,
			// checking it sets all three, and their own AfterCheck events return on the flag.
			if (myUpdatingChecks || e.Node.Nodes.Count == 0)
				return;
			myUpdatingChecks = true;
			foreach (TreeNode child in e.Node.Nodes)
				child.Checked = e.Node.Checked;
			myUpdatingChecks = false;
		}
	}

	/// <summary>
	/// Asks for the name of the file the type is moved out into.
	/// </summary>
	public class ExtractTypeDialog : Form
	{
		private JetBrains.MelbeTra.Services.Refactoring.ExtractClass.ExtractTypeRefactoring myRefactoring;
		private Label myLabel = new Label();
		private TextBox myFileNameTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public ExtractTypeDialog(JetBrains.MelbeTra.Services.Refactoring.ExtractClass.ExtractTypeRefactoring refactoring)
		{
			myRefactoring = refactoring;
			myLabel.Text = "Move the type to the &file:";
			myLabel.Location = new Point(8, 8);
			myLabel.AutoSize = true;
			myFileNameTextBox.Location = new Point(8, 28);
			myFileNameTextBox.Size = new Size(320, 20);
			myFileNameTextBox.Text = refactoring.FileName;
			myFileNameTextBox.TextChanged += new EventHandler(UpdateState);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(172, 60);
			myOKButton.Click += new EventHandler(OnOK);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(254, 60);

			ClientSize = new Size(336, 92);
			Controls.AddRange(new Control[] {myLabel, myFileNameTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Move Type to File";
			// Run once here so OK already reflects the refactoring's initial file name.
			UpdateState(this, EventArgs.Empty);
		}

		private void UpdateState(object sender, EventArgs e)
		{
			string name = myFileNameTextBox.Text.Trim();
			// For example "  " trims to empty and "a/b.cs" contains a character
			// GetInvalidFileNameChars lists, so both disable OK.
			myOKButton.Enabled = name.Length > 0 && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
		}

		private void OnOK(object sender, EventArgs e)
		{
			// Cancel never reaches this, so the refactoring keeps its file name; the dialog closes
			// after this handler because the button's DialogResult is OK.
			myRefactoring.FileName = myFileNameTextBox.Text.Trim();
		}
	}
}
