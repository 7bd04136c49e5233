/*
 * A window that mirrors the exporter's text in a read-only monospaced box. It copies the text at
 * construction, subscribes to the exporter's TextChanged to replace it on every change, and
 * unsubscribes in Dispose. Copy and Save act on the box's current text, which is the exporter's
 * latest.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MelbeTra.FindResults.TextExport
{
  /// <summary>
  /// Shows the find results as the exporter writes them out as text, kept up to date with it, to
  /// be copied to the clipboard or saved to a file.
  /// </summary>
  public class TextExportPreview : Form
  {
    private ITextExporter myExporter;
    private TextBox myTextBox = new TextBox();
    private Button myCopyButton = new Button();
    private Button mySaveButton = new Button();
    private Button myCloseButton = new Button();

    public TextExportPreview(ITextExporter exporter)
    {
      myExporter = exporter;
      myTextBox.Multiline = true;
      myTextBox.ReadOnly = true;
      myTextBox.WordWrap = false;
      myTextBox.ScrollBars = ScrollBars.Both;
      myTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
      myTextBox.Location = new Point(8, 8);
      myTextBox.Size = new Size(560, 320);
      myTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myCopyButton.Text = "&Copy";
      myCopyButton.Location = new Point(8, 336);
      myCopyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myCopyButton.Click += new EventHandler(OnCopy);
      mySaveButton.Text = "&Save...";
      mySaveButton.Location = new Point(90, 336);
      mySaveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      mySaveButton.Click += new EventHandler(OnSave);
      myCloseButton.Text = "Close";
      myCloseButton.DialogResult = DialogResult.Cancel;
      myCloseButton.Location = new Point(494, 336);
      myCloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      ClientSize = new Size(576, 368);
      Controls.AddRange(new Control[] {myTextBox, myCopyButton, mySaveButton, myCloseButton});
      CancelButton = myCloseButton;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Export Find Results";

      // The text is taken before subscribing; later changes arrive through OnTextChanged.
      myTextBox.Text = exporter.Text;
      exporter.TextChanged += new EventHandler(OnTextChanged);
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // The whole text is read again from the exporter rather than from the event, replacing what
      // the box showed.
      myTextBox.Text = myExporter.Text;
    }

    private void OnCopy(object sender, EventArgs e)
    {
      // Passing true keeps the text on the clipboard after the application exits.
      Clipboard.SetDataObject(myTextBox.Text, true);
    }

    private void OnSave(object sender, EventArgs e)
    {
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        // A cancelled save dialog writes nothing; otherwise File.WriteAllText creates or
        // overwrites the chosen file.
        if (dialog.ShowDialog(this) == DialogResult.OK)
          File.WriteAllText(dialog.FileName, myTextBox.Text);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        myExporter.TextChanged -= new EventHandler(OnTextChanged);
      base.Dispose(disposing);
    }
  }
}
