/*
 * An options page that edits a working list of surrounds before committing it to SurroundManager.
 * InitializeUI copies the manager's surrounds into mySurrounds, and the buttons reorder, add,
 * copy, delete or edit entries in that array. After each structural change the handlers rebuild
 * the list view with FillSurrounds and then renumber it with ReAssignShortcuts, because both rely
 * on rows matching array positions one to one. OnOk writes the array back to the manager, and the
 * lower pane shows a read-only preview of the selected template surround.
 */
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround;
using JetBrains.MelbeTra.UI;
using MelbeTra.LiveTemplates;
using JetBrains.MelbeTra.Resources;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Convert = System.Convert;

namespace MelbeTra.OptionsUI
{
	public class SurroundsPage : UserControl, IOptionPage
	{
		private ColumnHeader myShortcutColumn;
		private ColumnHeader myDescriptionColumn;
		private ListView myListView;
		private Button myMoveUpButton;
		private Button myMoveDownButton;
		private TemplateConfiguration myTemplateConfiguration;
		private Label label1;
		private Label label2;
		private Button myEditButton;
		private Button myRemoveButton;
		private Button myNewButton;
		private Button myCopyButton;
		/// <summary>
		/// Working copy whose order is the display order; row i of myListView always shows
		/// mySurrounds[i].
		/// </summary>
		private ISurround[] mySurrounds;
		private VariablesManager myVariablesManager;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SurroundsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must follow InitializeComponent, which creates myTemplateConfiguration; setting
			// ReadOnly here overrides the designer's false so the pane only previews.
			myVariablesManager = new VariablesManager(myTemplateConfiguration.RichTextEditor);
			myTemplateConfiguration.ReadOnly = true;
		}

		void FillSurrounds()
		{
			// Row text written here is provisional: callers follow with ReAssignShortcuts, which
			// overwrites each shortcut cell.
			myListView.Items.Clear();
			foreach (ISurround surround in mySurrounds)
			{
				ListViewItem item = new ListViewItem(surround.Shortcut.ToString());
				item.Checked = surround.Enabled;
				item.SubItems.Add(surround.Description);
				myListView.Items.Add(item);
			}
		}

		/// <summary>
		/// Numbers enabled surrounds in list order and gives disabled ones '\0'; for example
		/// enabled, disabled, enabled yields '1', '\0', '2'.
		/// </summary>
		void ReAssignShortcuts()
		{
			int index = 0;
			for (int i = 0; i < mySurrounds.Length; ++i)
			{
				ISurround surround = mySurrounds[i];
				
				if (!surround.Enabled)
					surround.Shortcut = '\0';
				else
				{
					char shortcut;
					// The first nine enabled entries get '1' to '9', the tenth gets '0', and later
					// ones count on from 'A'; index 10 gives 'A' + 10 - 10 = 'A', index 11 gives
					// 'B'.
					if (index < 9)
						shortcut = Convert.ToChar(Convert.ToInt16('1') + index);
					else if (index == 9)
						shortcut = '0';
					else
						shortcut = Convert.ToChar(Convert.ToInt16('A') + index - 10);

					surround.Shortcut = shortcut;

					index ++;
				}
				// Indexes rows by array position, so FillSurrounds must have run after any change
				// to the array.
				myListView.Items[i].Text = surround.Shortcut.ToString();
				// If this changes the check state, ItemCheck fires, but the handler ignores it
				// because the state already equals surround.Enabled.
				myListView.Items[i].Checked = surround.Enabled;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			myListView = new System.Windows.Forms.ListView();
			myShortcutColumn = new System.Windows.Forms.ColumnHeader();
			myDescriptionColumn = new System.Windows.Forms.ColumnHeader();
			myMoveUpButton = new System.Windows.Forms.Button();
			myMoveDownButton = new System.Windows.Forms.Button();
			myTemplateConfiguration = new MelbeTra.LiveTemplates.TemplateConfiguration();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			myEditButton = new System.Windows.Forms.Button();
			myRemoveButton = new System.Windows.Forms.Button();
			myNewButton = new System.Windows.Forms.Button();
			myCopyButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// myListView
			// 
			this.myListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.myListView.CheckBoxes = true;
			this.myListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.myShortcutColumn,
																						  this.myDescriptionColumn});
			this.myListView.FullRowSelect = true;
			this.myListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.myListView.HideSelection = false;
			this.myListView.Location = new System.Drawing.Point(8, 24);
			this.myListView.MultiSelect = false;
			this.myListView.Name = "myListView";
			this.myListView.Size = new System.Drawing.Size(392, 192);
			this.myListView.TabIndex = 0;
			this.myListView.View = System.Windows.Forms.View.Details;
			this.myListView.DoubleClick += new System.EventHandler(this.myListView_DoubleClick);
			this.myListView.SelectedIndexChanged += new System.EventHandler(this.myListView_SelectedIndexChanged);
			this.myListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.myListView_ItemCheck);
			// 
			// myShortcutColumn
			// 
			this.myShortcutColumn.Text = "";
			// 
			// myDescriptionColumn
			// 
			this.myDescriptionColumn.Text = "Description";
			this.myDescriptionColumn.Width = 161;
			// 
			// myMoveUpButton
			// 
			this.myMoveUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myMoveUpButton.Location = new System.Drawing.Point(408, 24);
			this.myMoveUpButton.Name = "myMoveUpButton";
			this.myMoveUpButton.Size = new System.Drawing.Size(80, 23);
			this.myMoveUpButton.TabIndex = 1;
			this.myMoveUpButton.Text = "Move &Up";
			this.myMoveUpButton.Click += new System.EventHandler(this.myMoveUpButton_Click);
			// 
			// myMoveDownButton
			// 
			this.myMoveDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myMoveDownButton.Location = new System.Drawing.Point(408, 56);
			this.myMoveDownButton.Name = "myMoveDownButton";
			this.myMoveDownButton.Size = new System.Drawing.Size(80, 23);
			this.myMoveDownButton.TabIndex = 2;
			this.myMoveDownButton.Text = "Move &Down";
			this.myMoveDownButton.Click += new System.EventHandler(this.myMoveDownButton_Click);
			// 
			// myTemplateConfiguration
			// 
			this.myTemplateConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myTemplateConfiguration.Location = new System.Drawing.Point(8, 240);
			this.myTemplateConfiguration.Name = "myTemplateConfiguration";
			this.myTemplateConfiguration.ReadOnly = false;
			this.myTemplateConfiguration.Size = new System.Drawing.Size(480, 208);
			this.myTemplateConfiguration.TabIndex = 3;
			this.myTemplateConfiguration.Template = null;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Available surrounds:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 224);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Preview:";
			// 
			// myEditButton
			// 
			this.myEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myEditButton.Location = new System.Drawing.Point(408, 184);
			this.myEditButton.Name = "myEditButton";
			this.myEditButton.Size = new System.Drawing.Size(80, 23);
			this.myEditButton.TabIndex = 6;
			this.myEditButton.Text = "&Edit...";
			this.myEditButton.Click += new System.EventHandler(this.myEditButton_Click);
			// 
			// myRemoveButton
			// 
			this.myRemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myRemoveButton.Location = new System.Drawing.Point(408, 152);
			this.myRemoveButton.Name = "myRemoveButton";
			this.myRemoveButton.Size = new System.Drawing.Size(80, 23);
			this.myRemoveButton.TabIndex = 7;
			this.myRemoveButton.Text = "&Delete";
			this.myRemoveButton.Click += new System.EventHandler(this.myRemoveButton_Click);
			// 
			// myNewButton
			// 
			this.myNewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myNewButton.Location = new System.Drawing.Point(408, 88);
			this.myNewButton.Name = "myNewButton";
			this.myNewButton.Size = new System.Drawing.Size(80, 23);
			this.myNewButton.TabIndex = 8;
			this.myNewButton.Text = "&New...";
			this.myNewButton.Click += new System.EventHandler(this.myNewButton_Click);
			// 
			// myCopyButton
			// 
			this.myCopyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myCopyButton.Location = new System.Drawing.Point(408, 120);
			this.myCopyButton.Name = "myCopyButton";
			this.myCopyButton.Size = new System.Drawing.Size(80, 23);
			this.myCopyButton.TabIndex = 9;
			this.myCopyButton.Text = "&Copy...";
			this.myCopyButton.Click += new System.EventHandler(this.myCopyButton_Click);
			// 
			// SurroundsPage
			// 
			this.Controls.Add(this.myCopyButton);
			this.Controls.Add(this.myNewButton);
			this.Controls.Add(this.myRemoveButton);
			this.Controls.Add(this.myEditButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.myTemplateConfiguration);
			this.Controls.Add(this.myMoveDownButton);
			this.Controls.Add(this.myMoveUpButton);
			this.Controls.Add(this.myListView);
			this.Name = "SurroundsPage";
			this.Size = new System.Drawing.Size(496, 456);
			this.ResumeLayout(false);

		}
		#endregion

		#region IOptionPage Members

		public void OnOk()
		{
			// Empties the manager and re-adds the working copies, so the manager ends up with this
			// page's set in this page's order.
			foreach (ISurround surround in SurroundManager.Instance.Surrounds)
				SurroundManager.Instance.RemoveSurround(surround);

			foreach (ISurround surround in mySurrounds)
				SurroundManager.Instance.AddSurround(surround);
		}

		public void InitializeUI()
		{
			myShortcutColumn.Width = 40;
			myDescriptionColumn.Width = myListView.Width - 50;
			// The page works on clones of the manager's surrounds rather than the originals.
			ArrayList a = new ArrayList();
			foreach(ISurround s in SurroundManager.Instance.Surrounds)
				a.Add(s.Clone());
			mySurrounds = (ISurround[])a.ToArray(typeof(ISurround));
			FillSurrounds();
			ReAssignShortcuts();
			UpdateUI();
			// Selecting the first row raises SelectedIndexChanged, which runs UpdateUI again and
			// shows that row's preview.
			if (mySurrounds.Length > 0)
				myListView.Items[0].Selected = true;
		}

		public void OnActivated(bool activated)
		{
		}

		void UpdateUI()
		{
			int index = GetSelectedIndex();

			myMoveUpButton.Enabled = index > 0;
			// Down is allowed only above the last row; with three rows only indexes 0 and 1 enable
			// it.
			myMoveDownButton.Enabled = index >= 0 && index < mySurrounds.Length - 1;
			myEditButton.Enabled = index >= 0;
			myCopyButton.Enabled = index >= 0;
			myRemoveButton.Enabled = index >= 0;

			if (index >= 0)
			{
				ISurround surround = mySurrounds[index];
				TemplateSurround templateSurround = surround as TemplateSurround;
				// Only template surrounds have a preview; other kinds, and no selection, fall
				// through and clear the pane.
				if (templateSurround != null)
				{
					myTemplateConfiguration.Template = templateSurround.Template;
					myVariablesManager.SetTemplate(templateSurround.Template);
					return;
				}
			}
			myTemplateConfiguration.Template = null;
		}

		void myListView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			ISurround surround = mySurrounds[e.Index];
			bool enabled = e.NewValue == CheckState.Checked;
			// Renumbering runs only on a real change, which also stops the ItemCheck raised by
			// ReAssignShortcuts from looping.
			if (surround.Enabled != enabled)
			{
				surround.Enabled = enabled;
				ReAssignShortcuts();
			}
		}

		private void myMoveUpButton_Click(object sender, EventArgs e)
		{
			int index = GetSelectedIndex();
			// Swaps with the row above, rebuilds and renumbers, then reselects the moved entry at
			// its new index, e.g. 2 becomes 1.
			if (index > 0)
			{
				ISurround surround = mySurrounds[index];
				mySurrounds[index] = mySurrounds[index-1];
				mySurrounds[index-1] = surround;
				FillSurrounds();
				ReAssignShortcuts();
				myListView.Items[index-1].Selected = true;
			}
		}

		private void myMoveDownButton_Click(object sender, EventArgs e)
		{
			int index = GetSelectedIndex();
			if (index >= 0 && index < mySurrounds.Length - 1)
			{
				ISurround surround = mySurrounds[index];
				mySurrounds[index] = mySurrounds[index+1];
				mySurrounds[index+1] = surround;
				FillSurrounds();
				ReAssignShortcuts();
				myListView.Items[index+1].Selected = true;
			}
		}

		int GetSelectedIndex()
		{
			// Returns -1 for no selection; MultiSelect is off, so at most one index is selected.
			if (myListView.SelectedIndices.Count == 0) return -1;
			return myListView.SelectedIndices[0];
		}

		private void myListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void myEditButton_Click(object sender, EventArgs e)
		{
			Edit();
		}

		/// <summary>
		/// Opens the dialog only for template surrounds; on OK it refreshes the description cell
		/// and the preview but leaves shortcuts alone.
		/// </summary>
		void Edit()
		{
			int index = GetSelectedIndex();
			if (index < 0) return;
			ISurround surround = mySurrounds[index];
			TemplateSurround templateSurround = surround as TemplateSurround;
			if (templateSurround != null)
			{
				ITemplate template = templateSurround.Template;
				TemplateConfigurationDialog dialog = new TemplateConfigurationDialog(new ITemplate[] { template });
				dialog.Template = template;
				dialog.SurroundMode = true;
				if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
				{
					myListView.Items[index].SubItems[1].Text = dialog.Template.Description;
					myTemplateConfiguration.Template = dialog.Template;
				}
			}
		}

		private void myRemoveButton_Click(object sender, EventArgs e)
		{
			int index = GetSelectedIndex();
			if (index < 0) return;
			ISurround surround = mySurrounds[index];
			if (MessageBox.Show(this,
				ResourcesMessages.GetDoYouWantToRemoveTemplate(surround.Description),
				ResourcesMessages.GetDeleteTemplateMessageBoxTitle(),
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				ArrayList list = new ArrayList(mySurrounds);
				list.Remove(surround);
				mySurrounds = (ISurround[])list.ToArray(typeof(ISurround));
				FillSurrounds();
				ReAssignShortcuts();
				// Keeps a selection after deletion: removing the last of three rows (index 2)
				// selects index 1, and an emptied list selects nothing.
				if (index >= mySurrounds.Length)
					index = mySurrounds.Length - 1;
				if (index >= 0)
					myListView.Items[index].Selected = true;
			}
		}

		private void myCopyButton_Click(object sender, EventArgs e)
		{
			int index = GetSelectedIndex();
			if (index < 0) return;
			ISurround surround = mySurrounds[index];
			if (surround != null)
			{
				// For a template copy, cancelling the dialog discards the copy; copies of other
				// kinds are appended without a dialog.
				ISurround copy = surround.Copy();
				TemplateSurround ts = copy as TemplateSurround;
				if (ts != null)
				{
					ITemplate template = ts.Template;
					TemplateConfigurationDialog dialog = new TemplateConfigurationDialog(new ITemplate[] { template });
					dialog.Template = template;
					dialog.SurroundMode = true;
					if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) != DialogResult.OK)
						return;
				}
				ArrayList list = new ArrayList(mySurrounds);
				list.Add(copy);
				mySurrounds = (ISurround[])list.ToArray(typeof(ISurround));
				FillSurrounds();
				ReAssignShortcuts();
				// New entries go to the end, so they take the next free shortcut and the last row
				// is selected.
				myListView.Items[mySurrounds.Length - 1].Selected = true;
			}
		}

		private void myNewButton_Click(object sender, EventArgs e)
		{
			TemplateManager manager = TemplateManager.Instance;
			// A blank user template is added as a surround only when the dialog returns OK.
			ITemplate template = manager.CreateTemplate("", new TemplateField[0], TemplateKind.User);
			template.Enabled = true;
			TemplateConfigurationDialog dialog = new TemplateConfigurationDialog(new ITemplate[] { template });
			dialog.Template = template;
			dialog.SurroundMode = true;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				ArrayList list = new ArrayList(mySurrounds);
				list.Add(new TemplateSurround(template));
				mySurrounds = (ISurround[])list.ToArray(typeof(ISurround));
				FillSurrounds();
				ReAssignShortcuts();
				myListView.Items[mySurrounds.Length - 1].Selected = true;
			}
		}

		private void myListView_DoubleClick(object sender, EventArgs e)
		{
			int index = GetSelectedIndex();
			// Double-click toggles the checkbox, whose ItemCheck renumbers shortcuts, and then
			// opens the edit dialog.
			if (index >= 0)
				myListView.Items[index].Checked = !myListView.Items[index].Checked;
			Edit();
		}

		#endregion

		#region IOptionPage Members

		/// <summary>
		/// The page hosts itself as its option control.
		/// </summary>
		public UserControl Control
		{
			get
			{
				return this;
			}
		}

		#endregion
	}
}
