using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// The list the Generate actions choose members from: the members (with check boxes or plain
	/// selection), a Sort box and, where the generated code needs one, a choice of its access
	/// rights, which is written before the generated declarations.
	/// </summary>
	public class GenerateListViewForm : Form
	{
		private static readonly string[] ourAccessRights = new string[] {"public", "protected", "internal", "protected internal", "private"};

		protected Button myBtOK;
		protected Button myBtCancel;
		protected Panel myBottomSplitter;
		protected Panel myTopSplitter;
		protected Label myListLbl;
		protected CheckBox mySort;
		protected ListView myItems;
		private Label myComboLbl;
		private ComboBox myCombo;
		private IListItemDescriptor[] myDescriptors = new IListItemDescriptor[0];

		public GenerateListViewForm(string text, string label, bool checkBoxes, bool allowMultiSelect, bool hasCombo)
		{
			myTopSplitter = new Panel();
			myListLbl = new Label();
			mySort = new CheckBox();
			myItems = new ListView();
			myBottomSplitter = new Panel();
			myBtOK = new Button();
			myBtCancel = new Button();
			myComboLbl = new Label();
			myCombo = new ComboBox();

			Text = text;
			ClientSize = new Size(392, 350);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;

			myTopSplitter.Dock = DockStyle.Top;
			myTopSplitter.Height = 24;
			myListLbl.Text = label;
			myListLbl.AutoSize = true;
			myListLbl.Location = new Point(4, 4);
			mySort.Text = "&Sort";
			mySort.Location = new Point(300, 0);
			mySort.CheckedChanged += new EventHandler(OnSortChanged);
			myTopSplitter.Controls.Add(myListLbl);
			myTopSplitter.Controls.Add(mySort);

			myItems.Dock = DockStyle.Fill;
			myItems.View = View.List;
			myItems.CheckBoxes = checkBoxes;
			myItems.MultiSelect = allowMultiSelect;
			myItems.HideSelection = false;

			myBottomSplitter.Dock = DockStyle.Bottom;
			myBottomSplitter.Height = 40;
			myBtOK.Text = "OK";
			myBtOK.DialogResult = DialogResult.OK;
			myBtOK.Location = new Point(232, 8);
			myBtCancel.Text = "Cancel";
			myBtCancel.DialogResult = DialogResult.Cancel;
			myBtCancel.Location = new Point(312, 8);
			myBottomSplitter.Controls.Add(myBtOK);
			myBottomSplitter.Controls.Add(myBtCancel);
			if (hasCombo)
			{
				myComboLbl.AutoSize = true;
				myComboLbl.Location = new Point(4, 12);
				myCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				myCombo.Items.AddRange(ourAccessRights);
				myCombo.SelectedIndex = 0;
				myCombo.Location = new Point(100, 8);
				myBottomSplitter.Controls.Add(myComboLbl);
				myBottomSplitter.Controls.Add(myCombo);
			}

			Controls.Add(myItems);
			Controls.Add(myTopSplitter);
			Controls.Add(myBottomSplitter);
			AcceptButton = myBtOK;
			CancelButton = myBtCancel;
		}

		/// <summary>
		/// The label of the access rights choice.
		/// </summary>
		public string ComboText
		{
			get { return myComboLbl.Text; }
			set { myComboLbl.Text = value; }
		}

		/// <summary>
		/// The access rights chosen, or null without the choice.
		/// </summary>
		public string ComboSelection
		{
			get { return myCombo.Parent == null ? null : (string) myCombo.SelectedItem; }
		}

		/// <summary>
		/// Shows the items, all of them checked, and waits for the user.
		/// </summary>
		public DialogResult ShowList(IListItemDescriptor[] items)
		{
			myDescriptors = items;
			FillItems();
			foreach (ListViewItem item in myItems.Items)
				item.Checked = true;
			return ShowDialog();
		}

		/// <summary>
		/// The checked items (the selected ones, without check boxes), in the order they were given.
		/// </summary>
		public IListItemDescriptor[] GetCheckedIndices()
		{
			ArrayList result = new ArrayList();
			foreach (IListItemDescriptor descriptor in myDescriptors)
				foreach (ListViewItem item in myItems.Items)
					if (item.Tag == descriptor && (myItems.CheckBoxes ? item.Checked : item.Selected))
						result.Add(descriptor);
			return (IListItemDescriptor[]) result.ToArray(typeof (IListItemDescriptor));
		}

		private void FillItems()
		{
			Hashtable checkedItems = new Hashtable();
			foreach (ListViewItem item in myItems.Items)
				checkedItems[item.Tag] = item.Checked;
			myItems.BeginUpdate();
			myItems.Items.Clear();
			myItems.Sorting = mySort.Checked ? SortOrder.Ascending : SortOrder.None;
			foreach (IListItemDescriptor descriptor in myDescriptors)
			{
				ListViewItem item = new ListViewItem(descriptor.RichText.Text);
				item.Tag = descriptor;
				if (checkedItems.ContainsKey(descriptor))
					item.Checked = (bool) checkedItems[descriptor];
				myItems.Items.Add(item);
			}
			myItems.EndUpdate();
		}

		private void OnSortChanged(object sender, EventArgs e)
		{
			FillItems();
		}
	}
}
