using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using MelbeTra;

namespace PsiViewer
{
  /// <summary>
  /// The PSI viewer of the internal mode: the syntax tree of C# text beside the text, parsed again
  /// on every change. The text is typed into the viewer, or is the active editor's document.
  /// Selecting a node selects its text.
  /// </summary>
  public class PsiViewerForm : Form
  {
    private TextBox myTextBox;
    private TreeView myTreeView;
    private CheckBox myWhitespacesCheckBox;
    private PsiTreeStructure myTreeStructure = new PsiTreeStructure();
    private TreeViewBuilder myTreeViewBuilder;
    private IPsiTextEditor myTextEditor;

    public PsiViewerForm()
    {
      Text = "PSI Viewer";
      Size = new Size(800, 600);
      StartPosition = FormStartPosition.CenterScreen;

      myTreeView = new TreeView();
      myTreeView.Dock = DockStyle.Left;
      myTreeView.Width = 380;
      myTreeView.HideSelection = false;
      myTreeView.AfterSelect += new TreeViewEventHandler(OnNodeSelected);

      myTextBox = new TextBox();
      myTextBox.Multiline = true;
      myTextBox.ScrollBars = ScrollBars.Both;
      myTextBox.HideSelection = false;
      myTextBox.Font = new Font(FontFamily.GenericMonospace, 9);
      myTextBox.Dock = DockStyle.Fill;

      myWhitespacesCheckBox = new CheckBox();
      myWhitespacesCheckBox.Text = "Show whitespaces";
      myWhitespacesCheckBox.Dock = DockStyle.Bottom;
      myWhitespacesCheckBox.CheckedChanged += new EventHandler(OnShowWhitespacesChanged);

      Controls.Add(myTextBox);
      Controls.Add(myTreeView);
      Controls.Add(myWhitespacesCheckBox);

      myTreeViewBuilder = new TreeViewBuilder(myTreeView, myTreeStructure);
    }

    /// <summary>
    /// Shows the viewer modally: over the active editor's document, or over the text typed into it.
    /// </summary>
    public DialogResult ShowDialog(bool activeDocument)
    {
      if (activeDocument)
      {
        myTextBox.ReadOnly = true;
        myTextEditor = new CodeEditorPsiTextEditor();
      }
      else
        myTextEditor = new TextBoxPsiTextEditor(myTextBox);
      myTextEditor.TextChanged += new TextChangeHandler(Reparse);
      try
      {
        Reparse();
        return ShowDialog();
      }
      finally
      {
        myTextEditor.Dispose();
      }
    }

    private void Reparse()
    {
      string text = myTextEditor.GetText();
      if (myTextBox.ReadOnly)
        myTextBox.Text = text == null ? "" : text;
      myTreeStructure.Root = text == null ? null : ParserService.ParseFile(text.ToCharArray(), LanguageType.CSHARP);
      myTreeViewBuilder.UpdateFromRoot();
    }

    private void OnShowWhitespacesChanged(object sender, EventArgs e)
    {
      myTreeStructure.ShowWhitespaces = myWhitespacesCheckBox.Checked;
      myTreeViewBuilder.UpdateFromRoot();
    }

    private void OnNodeSelected(object sender, TreeViewEventArgs e)
    {
      ITreeNode node = myTreeViewBuilder.GetElementByNode(e.Node) as ITreeNode;
      if (node != null)
        myTextEditor.Select(node.GetRange());
    }
  }
}
