using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Shows the text of a template in an editor whose variables the VariablesManager highlights
	/// through RichTextEditor. Read-only where it only previews the selected template.
	/// </summary>
	public class TemplateConfiguration : UserControl
	{
		private ExtendedRichText myRichTextBox = new ExtendedRichText();
		private RichTextEditor myRichTextEditor;
		private ITemplate myTemplate;

		public TemplateConfiguration()
		{
			myRichTextBox.Dock = DockStyle.Fill;
			myRichTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
			myRichTextBox.AcceptsTab = true;
			myRichTextBox.WordWrap = false;
			Controls.Add(myRichTextBox);
			myRichTextEditor = new RichTextEditor(myRichTextBox);
		}

		public RichTextEditor RichTextEditor
		{
			get { return myRichTextEditor; }
		}

		public bool ReadOnly
		{
			get { return myRichTextBox.ReadOnly; }
			set { myRichTextBox.ReadOnly = value; }
		}

		/// <summary>
		/// The template shown; null shows no text.
		/// </summary>
		public ITemplate Template
		{
			get { return myTemplate; }
			set
			{
				myTemplate = value;
				myRichTextEditor.SetText(value == null ? string.Empty : value.Text);
			}
		}
	}
}
