/*
 * Captures an editor, the project of the editor's document and the caret offset at creation time.
 * StartOffset keeps that offset until it is set again. Solution is read from the project on each
 * access.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.ProjectModel;

  public class TemplateContext : ITemplateContext
  {
    private IProject myProject;
    private IEditor myEditor;
    private int myStartOffset;

    public TemplateContext(IEditor editor)
    {
      myEditor = editor;
      myProject = editor.Document.ProjectItem.GetProject();
      myStartOffset = myEditor.CaretModel.GetOffset();
    }

    public ISolution Solution
    {
      get { return myProject.GetSolution(); }
    }

    public IEditor Editor
    {
      get { return myEditor; }
    }

    public int StartOffset
    {
      get { return myStartOffset; }
      set { myStartOffset = value; }
    }
  }
}
