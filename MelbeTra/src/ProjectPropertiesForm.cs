/*
 * Shows two drop-down lists of the NAnt targets found anywhere in the NAnt build tree view and
 * preselects the project's current before-build and after-build actions from BuildManager. On OK
 * it writes both choices back to BuildManager. The first entry of each list is the none string;
 * real targets are wrapped in TargetItem, so the list shows the name and build file while keeping
 * the target object for matching and saving. A second form binds a PropertiesTable, for one target
 * or the global set, to a DataGrid.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// The NAnt targets a project's build runs before it and after it (the latter, if asked, only
	/// after a successful build), chosen from the targets of the loaded build files.
	/// </summary>
	public class ProjectPropertiesForm : Form
	{
		/// <summary>
		/// Index 0 of each combo. It is a plain string, not a TargetItem, which is how Select skips
		/// it and GetTarget turns it into null.
		/// </summary>
		private const string NONE = "<none>";

		private string myProject;
		private Label myBeforeLabel = new Label();
		private ComboBox myBeforeCombo = new ComboBox();
		private Label myAfterLabel = new Label();
		private ComboBox myAfterCombo = new ComboBox();
		private CheckBox myOnSuccessCheckBox = new CheckBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public ProjectPropertiesForm(string project)
		{
			myProject = project;
			myBeforeLabel.Text = "&Before build:";
			myBeforeLabel.Location = new Point(8, 12);
			myBeforeLabel.AutoSize = true;
			myBeforeCombo.Location = new Point(104, 8);
			myBeforeCombo.Size = new Size(264, 21);
			myAfterLabel.Text = "&After build:";
			myAfterLabel.Location = new Point(8, 44);
			myAfterLabel.AutoSize = true;
			myAfterCombo.Location = new Point(104, 40);
			myAfterCombo.Size = new Size(264, 21);
			myOnSuccessCheckBox.Text = "Only if the build &succeeded";
			myOnSuccessCheckBox.Location = new Point(104, 68);
			myOnSuccessCheckBox.Size = new Size(264, 24);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(212, 104);
			// OnOK writes to BuildManager only when OK is clicked or Enter is pressed. Cancel has
			// no handler, so closing that way changes nothing.
			myOKButton.Click += new EventHandler(OnOK);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(294, 104);

			foreach (ComboBox combo in new ComboBox[] {myBeforeCombo, myAfterCombo})
			{
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
				combo.Items.Add(NONE);
				// Targets are collected afresh for each combo, so both lists hold the same targets
				// at the same indexes.
				foreach (NantTarget target in GetTargets(NantBuildManager.NAntBuildTreeView.Nodes))
					combo.Items.Add(new TargetItem(target));
				// Index 0 shows no action unless Select below finds the project's current target.
				combo.SelectedIndex = 0;
			}
			BuildManager.BeforeBuildAction before = BuildManager.GetBeforeBuildAction(project);
			if (before != null)
				Select(myBeforeCombo, before.Target);
			BuildManager.AfterBuildAction after = BuildManager.GetAfterBuildAction(project);
			if (after != null)
			{
				Select(myAfterCombo, after.Target);
				myOnSuccessCheckBox.Checked = after.ExecuteOnlyIfSucceeded;
			}

			ClientSize = new Size(376, 136);
			Controls.AddRange(new Control[] {myBeforeLabel, myBeforeCombo, myAfterLabel, myAfterCombo, myOnSuccessCheckBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Properties of " + project;
		}

		/// <summary>
		/// Pre-order, depth-first walk: a node's own target is added before those of its children.
		/// A node whose Tag is not a NantTarget is skipped, but its children are still searched.
		/// </summary>
		private static ArrayList GetTargets(TreeNodeCollection nodes)
		{
			ArrayList targets = new ArrayList();
			foreach (TreeNode node in nodes)
			{
				NantTarget target = node.Tag as NantTarget;
				if (target != null)
					targets.Add(target);
				targets.AddRange(GetTargets(node.Nodes));
			}
			return targets;
		}

		/// <summary>
		/// Starts at 1 so the none string never meets the TargetItem cast. Targets are compared by
		/// reference, so a target not in the list leaves the selection at index 0; if a target
		/// appeared twice, the last match would win.
		/// </summary>
		private static void Select(ComboBox combo, NantTarget target)
		{
			for (int i = 1; i < combo.Items.Count; i++)
				if (((TargetItem) combo.Items[i]).Target == target)
					combo.SelectedIndex = i;
		}

		/// <summary>
		/// For the none entry, the as-cast yields null, so the method returns null.
		/// </summary>
		private static NantTarget GetTarget(ComboBox combo)
		{
			TargetItem item = combo.SelectedItem as TargetItem;
			return item == null ? null : item.Target;
		}

		/// <summary>
		/// No target (none) clears the project's action.
		/// </summary>
		private void OnOK(object sender, EventArgs e)
		{
			BuildManager.AddBeforeAction(myProject, GetTarget(myBeforeCombo));
			// The after action is written with the checkbox state even when the none entry is
			// selected.
			BuildManager.AddAfterAction(myProject, GetTarget(myAfterCombo), myOnSuccessCheckBox.Checked);
		}

		/// <summary>
		/// The ComboBox displays ToString, so target compile from a file whose path ends in
		/// default.build reads "compile (default.build)".
		/// </summary>
		private class TargetItem
		{
			private NantTarget myTarget;

			public TargetItem(NantTarget target)
			{
				myTarget = target;
			}

			public NantTarget Target
			{
				get { return myTarget; }
			}

			public override string ToString()
			{
				return myTarget.Name + " (" + System.IO.Path.GetFileName(myTarget.BuildFile) + ")";
			}
		}
	}

	/// <summary>
	/// Edits the NAnt properties (name, value) of one target, or the global ones every newly
	/// loaded target starts from.
	/// </summary>
	public class NantTargetPropertiesForm : Form
	{
		private DataGrid myGrid = new DataGrid();
		private Button myCloseButton = new Button();

		public NantTargetPropertiesForm(NantTarget target) : this(target.Properties, "Properties of " + target.Name)
		{
		}

		public NantTargetPropertiesForm(PropertiesTable properties) : this(properties, "Global Properties")
		{
		}

		private NantTargetPropertiesForm(PropertiesTable properties, string caption)
		{
			myGrid.Location = new Point(8, 8);
			myGrid.Size = new Size(400, 240);
			myGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// The grid edits the table passed in directly. Close is both the OK and the Cancel
			// button, so there is no step that keeps or discards edits.
			myGrid.DataSource = properties;
			myCloseButton.Text = "Close";
			myCloseButton.DialogResult = DialogResult.OK;
			myCloseButton.Location = new Point(334, 256);
			myCloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(416, 288);
			Controls.AddRange(new Control[] {myGrid, myCloseButton});
			CancelButton = myCloseButton;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
		}
	}
}
