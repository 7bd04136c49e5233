/*
 * Lets the user view, add, copy, edit and delete the templates of kind PreferenceTemplate. The
 * constructor builds a details list view inside the panel. BuildTemplatesList then loads clones of
 * the manager's preference templates into myTemplates, sorted by abbreviation, and InitializeUI
 * fills the list view from that list. Each row's Tag holds its template, and row i always matches
 * myTemplates[i] because FillTemplatesList adds rows in list order. Selecting a row shows its
 * template in the read-only configuration control, and OnOk replaces the manager's preference
 * templates with the working list.
 */
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra.OptionsUI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
	using JetBrains.MelbeTra.UI;

	using MelbeTra.LiveTemplates;
	

	public class LiveTemplatesPage : System.Windows.Forms.UserControl, IOptionPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button myAddButton;
		private System.Windows.Forms.Button myRemoveButton;
		private System.Windows.Forms.Button myEditButton;

		private TemplateConfiguration myTemplateConfiguration;

		private System.Windows.Forms.Panel myTemplatesListPanel;

		/// <summary>
		/// Working set of templates edited by this page; the manager itself is only changed in
		/// OnOk.
		/// </summary>
		private ArrayList myTemplates = new ArrayList();

		private SourceGrid2.BehaviorModels.IBehaviorModel myBehaviorModel;
	private System.Windows.Forms.ListView myListView;
		private VariablesManager myVariablesManager;
	private System.Windows.Forms.Button myCloneButton;
	private System.ComponentModel.Container components = null;
	
		public LiveTemplatesPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// FullRowSelect with MultiSelect off leaves at most one selected row, which every
			// handler reads as SelectedIndices[0]; HideSelection off keeps that row highlighted
			// while a button has focus.
			myListView = new ListView();
			myListView.Columns.Add("Shortcut", 100, HorizontalAlignment.Left);
			myListView.Columns.Add("Description", 100, HorizontalAlignment.Left);
			myListView.View = View.Details;
			myListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			myTemplatesListPanel.Controls.Add(myListView);
			myListView.Size = myTemplatesListPanel.Size;
			myListView.Dock = DockStyle.Fill;
			myListView.MultiSelect = false;
			myListView.FullRowSelect = true;
			myListView.SelectedIndexChanged += new EventHandler(MyListView_OnSelectedIndexChanged);
			myListView.DoubleClick += new EventHandler(MyListView_OnDoubleClick);
			myListView.HideSelection = false;
		
			myBehaviorModel = new EditBehaviourModel(this);

			BuildTemplatesList();

			// Created after InitializeComponent because it takes the configuration control's
			// RichTextEditor. The selection handler calls SetTemplate on it, so it has to exist
			// before any row is selected, which first happens in FillTemplatesList through
			// InitializeUI.
			myVariablesManager = new VariablesManager(myTemplateConfiguration.RichTextEditor);
		}

		private void MyListView_OnDoubleClick(object sender, EventArgs e)
		{
			if (myListView.SelectedIndices.Count > 0)
			{
				int row = myListView.SelectedIndices[0];
				EditTemplateAt(row);
			}
		}

		private void MyListView_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (myListView.SelectedIndices.Count > 0)
			{
				myEditButton.Enabled = true;
				myRemoveButton.Enabled = true;
				myCloneButton.Enabled = true;

				int row = myListView.SelectedIndices[0];
				ITemplate template = (ITemplate)myListView.Items[row].Tag;

				// A row without a template in its Tag leaves the preview as it was, though the
				// buttons are already enabled.
				if (template == null)
					return;

				myTemplateConfiguration.Template = template;
                    
				myVariablesManager.SetTemplate(template);
			}
			else
			{
				// With no selection the buttons are disabled but the preview keeps the last
				// template shown.
				myEditButton.Enabled = false;
				myRemoveButton.Enabled = false;
				myCloneButton.Enabled = false;
			}
		}

		/// <summary>
		/// Every manager template of kind PreferenceTemplate is removed and the working list
		/// registered in its place, so deleted rows simply are not registered again; templates of
		/// other kinds are left alone.
		/// </summary>
		public void OnOk()
		{
			ITemplate[] templates = TemplateManager.Instance.Templates;

			foreach (ITemplate template in templates)
			{
				if (template.Kind == TemplateKind.PreferenceTemplate)
				{
					TemplateManager.Instance.RemoveTemplate(template);
				}
			}

			foreach (ITemplate template in myTemplates)
			{
				TemplateManager.Instance.RegisterTemplate(template);
			}
		}

		public void InitializeUI()
		{
			// The list view stays empty until this runs; the constructor only builds myTemplates.
			FillTemplatesList();
		}

		public UserControl Control
		{
			get { return this; }
		}

		public void OnActivated(bool activated)
		{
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
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.myAddButton = new System.Windows.Forms.Button();
			this.myRemoveButton = new System.Windows.Forms.Button();
			this.myEditButton = new System.Windows.Forms.Button();
			this.myTemplateConfiguration = new MelbeTra.LiveTemplates.TemplateConfiguration();
			this.myTemplatesListPanel = new System.Windows.Forms.Panel();
			this.myCloneButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(145, 15);
			this.label1.TabIndex = 0;
			this.label1.Text = "Available templates:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 224);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(165, 15);
			this.label2.TabIndex = 3;
			this.label2.Text = "Preview:";
			// 
			// myAddButton
			// 
			this.myAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myAddButton.Location = new System.Drawing.Point(408, 24);
			this.myAddButton.Name = "myAddButton";
			this.myAddButton.Size = new System.Drawing.Size(80, 23);
			this.myAddButton.TabIndex = 4;
			this.myAddButton.Text = "&New...";
			this.myAddButton.Click += new System.EventHandler(this.myAddButton_Click);
			// 
			// myRemoveButton
			// 
			this.myRemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myRemoveButton.Location = new System.Drawing.Point(408, 88);
			this.myRemoveButton.Name = "myRemoveButton";
			this.myRemoveButton.Size = new System.Drawing.Size(80, 23);
			this.myRemoveButton.TabIndex = 5;
			this.myRemoveButton.Text = "&Delete";
			this.myRemoveButton.Click += new System.EventHandler(this.myRemoveButton_Click);
			// 
			// myEditButton
			// 
			this.myEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myEditButton.Location = new System.Drawing.Point(408, 120);
			this.myEditButton.Name = "myEditButton";
			this.myEditButton.Size = new System.Drawing.Size(80, 23);
			this.myEditButton.TabIndex = 6;
			this.myEditButton.Text = "&Edit";
			this.myEditButton.Click += new System.EventHandler(this.myEditButton_Click);
			// 
			// myTemplateConfiguration
			// 
			this.myTemplateConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myTemplateConfiguration.Location = new System.Drawing.Point(8, 240);
			this.myTemplateConfiguration.Name = "myTemplateConfiguration";
			this.myTemplateConfiguration.ReadOnly = true;
			this.myTemplateConfiguration.Size = new System.Drawing.Size(480, 208);
			this.myTemplateConfiguration.TabIndex = 7;
			this.myTemplateConfiguration.Template = null;
			// 
			// myTemplatesListPanel
			// 
			this.myTemplatesListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myTemplatesListPanel.Location = new System.Drawing.Point(8, 24);
			this.myTemplatesListPanel.Name = "myTemplatesListPanel";
			this.myTemplatesListPanel.Size = new System.Drawing.Size(392, 192);
			this.myTemplatesListPanel.TabIndex = 8;
			// 
			// myCloneButton
			// 
			this.myCloneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myCloneButton.Location = new System.Drawing.Point(408, 56);
			this.myCloneButton.Name = "myCloneButton";
			this.myCloneButton.Size = new System.Drawing.Size(80, 23);
			this.myCloneButton.TabIndex = 9;
			this.myCloneButton.Text = "&Copy...";
			this.myCloneButton.Click += new System.EventHandler(this.myCloneButton_Click);
			// 
			// LiveTemplatesPage
			// 
			this.Controls.Add(this.myAddButton);
			this.Controls.Add(this.myRemoveButton);
			this.Controls.Add(this.myEditButton);
			this.Controls.Add(this.myTemplatesListPanel);
			this.Controls.Add(this.myCloneButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.myTemplateConfiguration);
			this.Controls.Add(this.label2);
			this.Name = "LiveTemplatesPage";
			this.Size = new System.Drawing.Size(496, 456);
			this.Load += new System.EventHandler(this.LiveTemplatesPage_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds every row from myTemplates, which drops the old selection, then selects the
		/// first row if there is one. The second column takes the view's width less 120, so a
		/// 392-pixel view gives columns of 100 and 272.
		/// </summary>
		private void FillTemplatesList()
		{
			ITemplate[] templatesList = GetTemplatesList();

			myListView.Items.Clear();

			for (int i = 0; i < templatesList.Length; i++)
			{
				ITemplate template = templatesList[i];

				ListViewItem listViewItem = new ListViewItem();
				listViewItem.Text = template.Abbreviation.ToString();
				listViewItem.SubItems.Add(template.Description);

				ListViewItem item = myListView.Items.Add(listViewItem);

				item.Tag = template;
			}

			if (templatesList.Length > 0)
			{
				myListView.Items[0].Selected = true;
			}

			myListView.Columns[0].Width = 100;
			myListView.Columns[1].Width = myListView.Width - 120;
		}

		private ITemplate[] GetTemplatesList()
		{
			return (ITemplate[])myTemplates.ToArray(typeof(ITemplate));
		}

		/// <summary>
		/// Grid behaviour whose only active handler is OnDoubleClick, which passes the clicked grid
		/// row to EditTemplateAt; every other handler is empty.
		/// </summary>
		private class EditBehaviourModel : SourceGrid2.BehaviorModels.IBehaviorModel
		{
			private LiveTemplatesPage myLiveTemplatesPage;

			public EditBehaviourModel(LiveTemplatesPage liveTemplatesPage)
			{
				myLiveTemplatesPage = liveTemplatesPage;
			}

			#region IBehaviorModel Members

			public void OnContextMenuPopUp(SourceGrid2.PositionContextMenuEventArgs e)
			{
			}

			public void OnMouseDown(SourceGrid2.PositionMouseEventArgs e)
			{
			}

			public void OnMouseUp(SourceGrid2.PositionMouseEventArgs e)
			{
			}

			public void OnMouseMove(SourceGrid2.PositionMouseEventArgs e)
			{
			}

			public void OnMouseEnter(SourceGrid2.PositionEventArgs e)
			{
			}

			public void OnMouseLeave(SourceGrid2.PositionEventArgs e)
			{
			}

			public void OnKeyUp(SourceGrid2.PositionKeyEventArgs e)
			{
			}

			public void OnKeyDown(SourceGrid2.PositionKeyEventArgs e)
			{
			}

			public void OnKeyPress(SourceGrid2.PositionKeyPressEventArgs e)
			{
			}

			public void OnDoubleClick(SourceGrid2.PositionEventArgs e)
			{
				myLiveTemplatesPage.EditTemplateAt(e.Position.Row);
			}

			public void OnClick(SourceGrid2.PositionEventArgs e)
			{
			}

			public void OnFocusLeaving(SourceGrid2.PositionCancelEventArgs e)
			{
			}

			public void OnFocusLeft(SourceGrid2.PositionEventArgs e)
			{
			}

			public void OnFocusEntering(SourceGrid2.PositionCancelEventArgs e)
			{
			}

			public void OnFocusEntered(SourceGrid2.PositionEventArgs e)
			{
			}

			public void OnValueChanged(SourceGrid2.PositionEventArgs e)
			{
			}

			public bool CanReceiveFocus
			{
				get
				{
					return true;
				}
			}

			public void OnEditStarting(SourceGrid2.PositionCancelEventArgs e)
			{
			}

			public void OnEditEnded(SourceGrid2.PositionCancelEventArgs e)
			{
			}

			#endregion
		}

		private class TemplateComparer : IComparer
		{
			#region IComparer Members

			/// <summary>
			/// Orders by the Abbreviation values' own CompareTo; both arguments must be ITemplate
			/// or the casts throw.
			/// </summary>
			public int Compare(object x, object y)
			{
				ITemplate template1 = (ITemplate)x;
				ITemplate template2 = (ITemplate)y;

				return template1.Abbreviation.CompareTo(template2.Abbreviation);
			}

			#endregion
		}

		/// <summary>
		/// Keeps only PreferenceTemplate templates and stores the objects Clone returns. The list
		/// is sorted only here, so templates added later are appended at the end.
		/// </summary>
		private void BuildTemplatesList()
		{
			myTemplates.Clear();

			ITemplate[] templates = TemplateManager.Instance.Templates;

			foreach (ITemplate template in templates)
			{
				if (template.Kind != TemplateKind.PreferenceTemplate) continue;

				myTemplates.Add(((ICloneable)template).Clone());
			}

			myTemplates.Sort(new TemplateComparer());
		}

		private void myTemplatesListView_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void myAddButton_Click(object sender, EventArgs e)
		{
			TemplateManager templateProvider = TemplateManager.Instance;

			// A new template starts with an empty abbreviation and no fields; it joins myTemplates
			// only if the dialog returns OK.
			ITemplate template = templateProvider.CreateTemplate("", new TemplateField[0], TemplateKind.PreferenceTemplate);

			TemplateConfigurationDialog templateConfigurationDialog = new MelbeTra.LiveTemplates.TemplateConfigurationDialog(GetTemplatesList());
			templateConfigurationDialog.Template = template;            

			if (templateConfigurationDialog.ShowDialog() == DialogResult.OK)
			{
				myTemplates.Add(template);
				FillTemplatesList();

				ITemplate[] templatesList = GetTemplatesList();

				// Templates are matched by reference, and since the new template was appended, its
				// row is the last one.
				for (int i = 0; i < templatesList.Length; i++)
				{
					ITemplate template1 = templatesList[i];

					if (template1 == template)
					{
						myListView.Items[i].Selected = true;
						break;
					}
				}
			}
		}

		private void LiveTemplatesPage_Load(object sender, System.EventArgs e)
		{
		}

		private void myEditButton_Click(object sender, System.EventArgs e)
		{
			if (myListView.SelectedIndices.Count > 0)
			{
				int row = myListView.SelectedIndices[0];
				EditTemplateAt(row);
			}
		}

		/// <summary>
		/// The row's own template goes to the dialog without a copy. After OK the list is rebuilt
		/// so changed text shows, then the same object is selected again; after Cancel nothing is
		/// refreshed.
		/// </summary>
		private void EditTemplateAt(int row)
		{
			ITemplate template = (ITemplate)myListView.Items[row].Tag;

			if (template == null)
				return;

			TemplateConfigurationDialog templateConfiguration = new MelbeTra.LiveTemplates.TemplateConfigurationDialog(GetTemplatesList());
			templateConfiguration.Template = template;

			if (templateConfiguration.ShowDialog(this) == DialogResult.OK)
			{
				FillTemplatesList();
				SelectTemplate(template);
			}
		}

		private void myRemoveButton_Click(object sender, System.EventArgs e)
		{
			if (myListView.SelectedIndices.Count > 0)
			{
				int row = myListView.SelectedIndices[0];
				ITemplate template = (ITemplate)myListView.Items[row].Tag;

				DialogResult result = MessageBox.Show(
                    this, 
					Resources.ResourcesMessages.GetDoYouWantToRemoveTemplate(template.Abbreviation), 
					Resources.ResourcesMessages.GetDeleteTemplateMessageBoxTitle(), 
					MessageBoxButtons.YesNo);

				if (result == DialogResult.Yes)
				{
					myTemplates.Remove(template);
					FillTemplatesList();


					// FillTemplatesList has already selected row 0, and with MultiSelect off this
					// selection replaces it. The template that followed the deleted one now sits
					// at the same index; if the last row was deleted, the one before it is chosen.
					// For example, deleting row 2 of three leaves two rows, so row 1 is selected.
					if (row < myListView.Items.Count)
					{
						myListView.Items[row].Selected = true;
					}
					else if (row > 0)
					{
						myListView.Items[row - 1].Selected = true;
					}
				}
			}
		}

		private void myCloneButton_Click(object sender, System.EventArgs e)
		{
			if (myListView.SelectedIndices.Count > 0)
			{
				int row = myListView.SelectedIndices[0];
				ITemplate sourceTemplate = (ITemplate)myListView.Items[row].Tag;

				if (sourceTemplate == null)
					return;

				// The dialog works on the object Copy returns, and that object is added only when
				// the dialog returns OK, so cancelling leaves the source template's row as it was.
				ITemplate template = sourceTemplate.Copy();

				TemplateConfigurationDialog templateConfiguration = new MelbeTra.LiveTemplates.TemplateConfigurationDialog(GetTemplatesList());
				templateConfiguration.Template = template;

				if (templateConfiguration.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
				{
					myTemplates.Add(template);
					FillTemplatesList();
					SelectTemplate(template);
				}
			}
		}

		/// <summary>
		/// Searches myTemplates by reference; its index is also the row index because the rows
		/// follow the list order. The preview is set here directly as well as through the selection
		/// handler.
		/// </summary>
		private void SelectTemplate(ITemplate templateToSelect)
		{
			ITemplate[] templatesList = GetTemplatesList();

			for (int i = 0; i < templatesList.Length; i++)
			{
				ITemplate template = templatesList[i];

				if (template == templateToSelect)
				{
					myListView.Items[i].Selected = true;
					myTemplateConfiguration.Template = templateToSelect;
					break;
				}
			}
		}
	}
}
