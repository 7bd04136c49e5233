/*
 * Fills a CheckedListBox from a collection, lets the user tick entries with a single click, and
 * returns the ticked entries through SelectedNames as a new ArrayList. Setting RemoveButtonHandler
 * shows the Remove button. Each click of that button offers every ticked entry to the handler and
 * drops from the list those for which it returns true. OK and Cancel only set the DialogResult.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// Lets the user tick names from a list. With a remove handler it also has a Remove button that
	/// removes the ticked names the handler agrees to remove.
	/// </summary>
	public class SelectItemsForm : Form
	{
		/// <summary>
		/// Returns true when the item may be taken out of the list. It is called once for each
		/// ticked item on each Remove click.
		/// </summary>
		public delegate bool RemoveHandler(object item);

		private CheckedListBox myList = new CheckedListBox();
		private Button myOkButton = new Button();
		private Button myCancelButton = new Button();
		private Button myRemoveButton = new Button();
		private RemoveHandler myRemoveHandler;

		public SelectItemsForm()
		{
			ClientSize = new Size(360, 320);
			myList.Location = new Point(8, 8);
			myList.Size = new Size(344, 264);
			myList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myList.CheckOnClick = true;

			myRemoveButton.Text = "&Remove";
			myRemoveButton.Location = new Point(8, 284);
			myRemoveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			// OnRemove calls the handler directly, so the button must stay hidden while no handler
			// is set; the RemoveButtonHandler setter keeps visibility in step with that.
			myRemoveButton.Visible = false;
			myRemoveButton.Click += new EventHandler(OnRemove);

			myOkButton.Text = "OK";
			myOkButton.DialogResult = DialogResult.OK;
			myOkButton.Location = new Point(196, 284);
			myOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(278, 284);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.AddRange(new Control[] {myList, myRemoveButton, myOkButton, myCancelButton});
			AcceptButton = myOkButton;
			CancelButton = myCancelButton;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
		}

		public SelectItemsForm(ICollection items) : this()
		{
			SetItems(items);
		}

		public void SetItems(ICollection items)
		{
			// Clearing first means a second SetItems call replaces the entries and drops their
			// ticks.
			myList.Items.Clear();
			foreach (object item in items)
				myList.Items.Add(item);
		}

		/// <summary>
		/// The ticked names, in list order.
		/// </summary>
		public ICollection SelectedNames
		{
			get { return new ArrayList(myList.CheckedItems); }
		}

		public RemoveHandler RemoveButtonHandler
		{
			get { return myRemoveHandler; }
			set
			{
				myRemoveHandler = value;
				myRemoveButton.Visible = value != null;
			}
		}

		private void OnRemove(object sender, EventArgs e)
		{
			// Iterates over a copy, because removing from Items also changes CheckedItems, which
			// would otherwise be modified while it is being enumerated.
			foreach (object item in new ArrayList(myList.CheckedItems))
				if (myRemoveHandler(item))
					myList.Items.Remove(item);
		}
	}
}
