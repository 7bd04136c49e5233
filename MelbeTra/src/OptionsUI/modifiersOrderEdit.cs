/*
 * A DevExpress popup container that holds modifier keyword strings the user can reorder with up
 * and down buttons. Setting Order loads the list and selects its first entry, and reading it
 * returns the entries in their current order. After each button click the new order is written to
 * OwnerEdit.EditValue, so the owning editor gets the new order straight away. Selection changes
 * enable each button only when a move in that direction is possible.
 */
namespace MelbeTra.OptionsUI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DevExpress.Utils;
	using DevExpress.XtraEditors;

	public class ModifiersOrderEdit : DevExpress.XtraEditors.PopupContainerControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Label label1;

		public string[] Order
		{
			set
			{
				listBox1.Items.Clear();
				listBox1.Items.AddRange(value);
				// Selecting the first entry raises SelectedIndexChanged, which sets the buttons
				// for that position.
				listBox1.SelectedIndex = 0;
				listBox1.Focus();
			}

			get
			{
				ArrayList list = new ArrayList();

				foreach (object o in listBox1.Items)
				{
					list.Add(o);
				}

				// All entries are strings because they come only from the string array given to
				// the setter.
				return (string[])list.ToArray(typeof(string));
			}
		}

		public ModifiersOrderEdit()
		{
			InitializeComponent();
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ModifiersOrderEdit));
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.buttonUp = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.Location = new System.Drawing.Point(8, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(128, 199);
			this.listBox1.TabIndex = 0;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// buttonUp
			// 
			this.buttonUp.Image = ((System.Drawing.Image)(resources.GetObject("buttonUp.Image")));
			this.buttonUp.Location = new System.Drawing.Point(144, 24);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(22, 22);
			this.buttonUp.TabIndex = 1;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonDown
			// 
			this.buttonDown.Image = ((System.Drawing.Image)(resources.GetObject("buttonDown.Image")));
			this.buttonDown.Location = new System.Drawing.Point(144, 50);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(22, 22);
			this.buttonDown.TabIndex = 2;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Modifier keywords:";
			// 
			// ModifiersOrderEdit
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.listBox1);
			this.Size = new System.Drawing.Size(174, 232);
			this.Text = "Modifiers Order";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			int index = listBox1.SelectedIndex;

			// Index 0, the top entry, has nothing above it, and -1 means nothing is selected; in
			// both cases nothing moves.
			if (index > 0)
			{
				string o = (string)listBox1.Items[index];

				listBox1.Items.RemoveAt(index);
				listBox1.Items.Insert(index - 1, o);

				listBox1.SelectedIndex = index - 1;
			}

			listBox1.Focus();
			// Written even when nothing moved, so the owner's value always matches the list.
			OwnerEdit.EditValue = Order;
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			int index = listBox1.SelectedIndex;

			if (index < listBox1.Items.Count - 1)
			{
				string o = (string)listBox1.Items[index];

				listBox1.Items.RemoveAt(index);
				listBox1.Items.Insert(index + 1, o);

				listBox1.SelectedIndex = index + 1;
			}

			listBox1.Focus();
			OwnerEdit.EditValue = Order;
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = listBox1.SelectedIndex;
			buttonUp.Enabled = index > 0;
			// With three entries, index 0 enables only Down, index 2 only Up, and index 1 both.
			buttonDown.Enabled = index < listBox1.Items.Count - 1;
		}
	}
}
