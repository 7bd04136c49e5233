/*
 * Checks incremental reparsing on a file whose tree has already been walked. It opens the file in
 * an editor and walks its tree. It then inserts and removes one space at the caret, with a commit
 * after each edit, and compares the final dump with the expected text.
 */
using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Parsing.Test
{
  [TestFixture]
  public class MultipleIncremetalReparseTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get { return @"parsing\csharp\reparse2"; }
    }

    /// <summary>
    /// Visits every node depth-first through FirstChild and NextSibling; reaching each node's
    /// children is the only work done.
    /// </summary>
    private void OpenChameleons(ITreeNode node)
    {
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        OpenChameleons(child);
      }
    }

    /// <summary>
    /// Turns the data file names into full test names, then hands them to the base DoTest together
    /// with this fixture's folder.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList testNames = new ArrayList();
      foreach (string testDataFile in testDataFiles)
      {
        testNames.Add(GetFullTestName(testDataFile));
      }
      DoTest(LocalTestDataPath, (string[])testNames.ToArray(typeof(string)));
    }

    /// <summary>
    /// Opens every body of the file at the caret, then types a character there and takes it back,
    /// committing after each edit, so each reparse runs into bodies already opened; the dump must
    /// match the file's gold.
    /// </summary>
    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPos = GetCaretPosition();
      TestEditor textEditor = OpenEditor(testProject, caretPos);
      IProjectItem projectItem = (IProjectItem) GetDataContext(textEditor).GetData("projectItem");
      PsiManager manager = PsiManager.GetInstance(projectItem.GetSolution());

      OpenChameleons(manager.GetPsiFile(projectItem).ToTreeNode());
      textEditor.Document.InsertText(caretPos.Offset, " ");
      manager.Commit(projectItem);
      // Deletes exactly the one-character space inserted above, so the document text ends as it
      // began.
      textEditor.Document.DeleteText(new TextRange(caretPos.Offset, caretPos.Offset + 1));
      manager.Commit(projectItem);

      Check(projectItem.Location, @"text mismatch", DebugUtil.PsiToString(manager.GetPsiFile(projectItem).ToTreeNode()));
    }

    [Test]
    public void testReparser01() { DoTest(new string[] { "test01.cs" }); }
  }
}
