/*
 * Shows a find-results tree as indented plain text in a read-only preview, and can save it to a
 * file or copy it to the clipboard. The constructor sets a default file name from the provider
 * title and generates the text once, so later changes to the structure do not reach the preview.
 * Saving is allowed only for a non-empty name without invalid path characters.
 */
using System;

namespace JetBrains.MelbeTra.FindResultsView.Impl
{
	internal class TextExportDialog : System.Windows.Forms.Form
	{
		private readonly ItemPresentationContext myContext;
		private readonly IFindResultsItemsProvider myProvider;
		private readonly FindResultsViewTreeStructure myStructure;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox myFileNameTextbox;
		private System.Windows.Forms.Button myBrowseButton;
		private System.Windows.Forms.TextBox myPreviewArea;
		private System.Windows.Forms.Button myCloseButton;
		private System.Windows.Forms.Button myCopyToClipboardButton;
		private System.Windows.Forms.Button mySaveToFileButton;

		private System.ComponentModel.Container components = null;
		public TextExportDialog(FindResultsViewTreeStructure structure, IFindResultsItemsProvider provider, ItemPresentationContext context)
		{
			this.InitializeComponent();

			myStructure = structure;
			// Setting Text here fires TextChanged, which sets the Save button's enabled state for
			// the default name; an empty title gives "results.txt".
			myFileNameTextbox.Text = (provider.Title.Length == 0) ? "results.txt" : provider.Title + ".txt";
			myProvider = provider;
			myContext = context;
			GenerateText();
		}

		private void GenerateText()
		{
			myPreviewArea.Text = GenerateNodeText(myStructure.Root, 0);
		}

		/// <summary>
		/// Each view node adds one line indented two spaces per level. Other objects, such as the
		/// structure root, add no line and do not deepen the indent, so the root's children start
		/// at column zero, their children at two spaces, and so on.
		/// </summary>
		private string GenerateNodeText(object node, int level)
		{
			string value = "";
			IFindResultsViewNode inode = node as IFindResultsViewNode;
			if (inode != null)
			{
				for (int i = 0; i < level; i++)
					value += "  ";

				ItemNode iNode = inode as ItemNode;
				if (iNode != null)
					value += iNode.Item.GetPresentation(myContext).Text.Text;
				else
				{
					IGroupingNode gn = inode as IGroupingNode;
					if (gn != null)
						value += gn.Text.Text;
				}
				value += "\r\n";
				level++;
			}

			foreach (object child in myStructure.GetChildren(node))
				value += GenerateNodeText(child, level);

			return value;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.myFileNameTextbox = new System.Windows.Forms.TextBox();
			this.myBrowseButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.myPreviewArea = new System.Windows.Forms.TextBox();
			this.myCloseButton = new System.Windows.Forms.Button();
			this.myCopyToClipboardButton = new System.Windows.Forms.Button();
			this.mySaveToFileButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "File to export to:";
			// 
			// myFileNameTextbox
			// 
			this.myFileNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myFileNameTextbox.Location = new System.Drawing.Point(96, 8);
			this.myFileNameTextbox.Name = "myFileNameTextbox";
			this.myFileNameTextbox.Size = new System.Drawing.Size(424, 20);
			this.myFileNameTextbox.TabIndex = 1;
			this.myFileNameTextbox.Text = "";
			this.myFileNameTextbox.TextChanged += new System.EventHandler(this.myFileNameTextbox_TextChanged);
			// 
			// myBrowseButton
			// 
			this.myBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myBrowseButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.myBrowseButton.Location = new System.Drawing.Point(528, 8);
			this.myBrowseButton.Name = "myBrowseButton";
			this.myBrowseButton.TabIndex = 2;
			this.myBrowseButton.Text = "Browse...";
			this.myBrowseButton.Click += new System.EventHandler(this.myBrowseButton_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Preview:";
			// 
			// myPreviewArea
			// 
			this.myPreviewArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myPreviewArea.Location = new System.Drawing.Point(8, 56);
			this.myPreviewArea.Multiline = true;
			this.myPreviewArea.Name = "myPreviewArea";
			this.myPreviewArea.ReadOnly = true;
			this.myPreviewArea.Size = new System.Drawing.Size(592, 248);
			this.myPreviewArea.TabIndex = 3;
			this.myPreviewArea.Text = "";
			// 
			// myCloseButton
			// 
			this.myCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCloseButton.Location = new System.Drawing.Point(528, 320);
			this.myCloseButton.Name = "myCloseButton";
			this.myCloseButton.TabIndex = 6;
			this.myCloseButton.Text = "Close";
			this.myCloseButton.Click += new System.EventHandler(this.myCloseButton_Click);
			// 
			// myCopyToClipboardButton
			// 
			this.myCopyToClipboardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myCopyToClipboardButton.Location = new System.Drawing.Point(416, 320);
			this.myCopyToClipboardButton.Name = "myCopyToClipboardButton";
			this.myCopyToClipboardButton.Size = new System.Drawing.Size(104, 23);
			this.myCopyToClipboardButton.TabIndex = 5;
			this.myCopyToClipboardButton.Text = "Copy to Clipboard";
			this.myCopyToClipboardButton.Click += new System.EventHandler(this.myCopyToClipboardButton_Click);
			// 
			// mySaveToFileButton
			// 
			this.mySaveToFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mySaveToFileButton.Location = new System.Drawing.Point(320, 320);
			this.mySaveToFileButton.Name = "mySaveToFileButton";
			this.mySaveToFileButton.Size = new System.Drawing.Size(88, 23);
			this.mySaveToFileButton.TabIndex = 4;
			this.mySaveToFileButton.Text = "Save to File";
			this.mySaveToFileButton.Click += new System.EventHandler(this.mySaveToFileButton_Click);
			// 
			// TextExportDialog
			// 
			this.AcceptButton = this.mySaveToFileButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.myCloseButton;
			this.ClientSize = new System.Drawing.Size(608, 350);
			this.Controls.Add(this.mySaveToFileButton);
			this.Controls.Add(this.myCopyToClipboardButton);
			this.Controls.Add(this.myCloseButton);
			this.Controls.Add(this.myPreviewArea);
			this.Controls.Add(this.myFileNameTextbox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.myBrowseButton);
			this.Controls.Add(this.label1);
			this.Name = "TextExportDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Find Results to Text";
			this.ResumeLayout(false);

		}
		#endregion

		private void myFileNameTextbox_TextChanged(object sender, System.EventArgs e)
		{
			string txt = myFileNameTextbox.Text;
			mySaveToFileButton.Enabled = (txt.Length > 0 && txt.IndexOfAny(System.IO.Path.InvalidPathChars) == -1);
		}

		private void mySaveToFileButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Overwrites any existing file, and characters outside ASCII are written as '?'.
				// The outer catch covers failing to open the file; the inner one covers failing to
				// write.
				System.IO.StreamWriter sw = new System.IO.StreamWriter(myFileNameTextbox.Text, false, System.Text.Encoding.ASCII);
				try
				{
					sw.Write(myPreviewArea.Text);
				}
				catch (Exception)
				{
					JetBrains.MelbeTra.UI.WindowUtil.ShowMessageBox("Error when trying to save results to file.", "I/O error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
				finally
				{
					sw.Close();
				}
			}
			catch (Exception)
			{
				JetBrains.MelbeTra.UI.WindowUtil.ShowMessageBox("Error opening file.", "I/O error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		private void myCopyToClipboardButton_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Clipboard.SetDataObject(myPreviewArea.Text);
		}

		private void myCloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void myBrowseButton_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
			fileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			// The name changes only when the user confirms with OK.
			if (fileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				myFileNameTextbox.Text = fileDialog.FileName;
		}
	}
}
