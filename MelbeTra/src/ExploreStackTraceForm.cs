/*
 * A resizable dialog with an editable multi-line box preloaded with the given trace text; after
 * ShowDialog returns OK the caller reads the possibly edited text through TraceText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// Shows the stack trace to explore (the clipboard's text at first) for the user to paste or
	/// edit; OK explores it.
	/// </summary>
	public class ExploreStackTraceForm : Form
	{
		private Label myLabel = new Label();
		private TextBox myTraceTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public ExploreStackTraceForm(string traceText)
		{
			myLabel.Text = "&Stack trace:";
			myLabel.Location = new Point(8, 8);
			myLabel.AutoSize = true;
			myTraceTextBox.Multiline = true;
			myTraceTextBox.ScrollBars = ScrollBars.Both;
			// No wrapping, with both scroll bars, keeps each frame of the trace on one line.
			myTraceTextBox.WordWrap = false;
			myTraceTextBox.Location = new Point(8, 28);
			myTraceTextBox.Size = new Size(544, 300);
			// Anchored on all sides, the box grows with the form while the buttons follow the
			// lower right corner.
			myTraceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myTraceTextBox.Text = traceText;
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(396, 340);
			myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(478, 340);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(560, 372);
			Controls.AddRange(new Control[] {myLabel, myTraceTextBox, myOKButton, myCancelButton});
			// Only Escape is bound, to Cancel; no AcceptButton is set, so Enter is not tied to OK.
			CancelButton = myCancelButton;
			ShowInTaskbar = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Explore Stack Trace";
		}

		public string TraceText
		{
			get { return myTraceTextBox.Text; }
		}
	}
}
