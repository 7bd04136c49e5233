/*
 * A dialog that shows, in a scrolling list, the description of each conflict the searcher could
 * not resolve. The result of ShowDialog tells the caller whether to go on (OK) or stop (Cancel).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace MelbeTra
{
	/// <summary>
	/// Lists the conflicts a refactoring found that it cannot resolve itself; Continue (OK) goes on
	/// with the refactoring anyway, Cancel stops it.
	/// </summary>
	public class ConflictBrowserForm : Form
	{
		private Label myLabel = new Label();
		private ListBox myConflicts = new ListBox();
		private Button myContinueButton = new Button();
		private Button myCancelButton = new Button();

		public ConflictBrowserForm(IConflictSearcher conflictSearcher)
		{
			myLabel.Text = "The refactoring has found conflicts:";
			myLabel.Location = new Point(8, 8);
			myLabel.AutoSize = true;
			myConflicts.Location = new Point(8, 28);
			myConflicts.Size = new Size(464, 200);
			myConflicts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myConflicts.HorizontalScrollbar = true;
			// The list is filled once, here, from the searcher's conflicts at construction time;
			// an empty collection still shows the dialog, with an empty list.
			foreach (IConflict conflict in conflictSearcher.NonResolveableConflicts)
				myConflicts.Items.Add(conflict.Description);
			myContinueButton.Text = "C&ontinue";
			// With DialogResult set, a click closes the modal dialog and returns OK, so no Click
			// handler is needed.
			myContinueButton.DialogResult = DialogResult.OK;
			myContinueButton.Location = new Point(316, 240);
			myContinueButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(398, 240);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(480, 272);
			Controls.AddRange(new Control[] {myLabel, myConflicts, myContinueButton, myCancelButton});
			// Enter continues and Escape cancels.
			AcceptButton = myContinueButton;
			CancelButton = myCancelButton;
			ShowInTaskbar = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Conflicts";
		}
	}
}
