/*
 * Test base that adds editor and caret helpers to the single-project fixture. DoTest gives the
 * test files to a TestCaretProcessor and runs the solution on the files the processor returns. The
 * processor stays in a field, so the caret getters read its positions and movements while the test
 * runs. The other helpers find a caret position's project item by file name. From that item they
 * open an editor with the caret moved to the position, or find the syntax token before that
 * offset.
 */
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

public abstract class BaseTestWithEditor : BaseTestWithSingleProject
{
  /// <summary>
  /// Wraps the editor in a plain data context, then a project layer, then a PSI layer, which is
  /// outermost.
  /// </summary>
  protected IDataContext GetDataContext(TestEditor editor)
  {
    return new PsiDataContext(new ProjectDataContext(new DataContext(editor)));
  }

  protected CaretPosition GetCaretPosition(ITreeNode sourceElement)
  {
    IProjectItem projectItem = sourceElement.ToElement().GetContainingFile().ProjectItem;

    int offset = sourceElement.GetNavigationOffset();
    return new CaretPosition(projectItem.Location, offset);
  }

  protected CaretPosition GetCaretPosition()
  {
    return myTestCaretProcessor.CaretPosition;
  }

  protected CaretPosition[] GetCaretPositions()
  {
    return myTestCaretProcessor.GetCaretPositions();
  }

  protected IProjectItem GetProjectItem(IProject project, CaretPosition caretPosition)
  {
    // Only the file name is matched, so any folders in the caret's file name are ignored.
    return ((IProjectItem) project).GetSubItem(Path.GetFileName(caretPosition.FileName));
  }

  protected TestEditor OpenEditor(IProject project, CaretPosition caretPosition)
  {
    IProjectItem projectItem = GetProjectItem(project, caretPosition);
    IDocument document = Shell.Instance.DocumentManager.GetDocument(projectItem);
    // The cast throws unless the editor manager returns a TestEditor.
    TestEditor editor = (TestEditor) Shell.Instance.EditorManager.OpenEditor(document);
    editor.CaretModel.MoveToOffset(caretPosition.Offset);
    return editor;
  }

  protected ITreeNode GetSourceElement(IProject project, CaretPosition caretPosition)
  {
    IProjectItem projectItem = GetProjectItem(project, caretPosition);
    IFile file = PsiManager.GetInstance(project.GetSolution()).GetPsiFile(projectItem);
    if (file == null)
    {
      return null;
    }
    return file.ToTreeNode().FindTokenBefore(caretPosition.Offset);
  }

  protected CaretMovement[] GetCaretMovements()
  {
    return myTestCaretProcessor.GetCaretMovements();
  }

  protected static string GetSetting(string text, string settingName)
  {
    // Matches the first ${name:value} marker, and the value runs up to the next '}'. For example,
    // "${Indent:4}" with settingName "Indent" gives "4".
    Regex regex = new Regex("\\$\\{" + settingName + ":(?<SettingValue>([^}]*))\\}");
    Match match = regex.Match(text);
    if (match == null)
    {
      return null;
    }
    return match.Groups["SettingValue"].Value;
  }

  protected void DoTest(string testProjectName, params string[] testFiles)
  {
    myTestCaretProcessor = new TestCaretProcessor();
    myTestCaretProcessor.Process(testFiles);
    DoTestSolution(testProjectName, myTestCaretProcessor.GetProcessedFiles());
    myTestCaretProcessor.Shutdown();
  }

  private TestCaretProcessor myTestCaretProcessor = null;
}
