/*
 * Drives an incremental-reparse test from a script embedded in the test source itself. The file is
 * opened in a test editor, and every comment in the project's files is collected in tree order.
 * Each comment's text is then replayed as an edit at a moving caret. After a single commit the
 * reparsed tree is dumped to a .tmp file beside the expected file and compared by Check.
 */
using System;
using System.Collections;
using System.IO;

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
	public class IncrementalReparseTest: BaseTestWithEditor 
  {
		protected override string LocalTestDataPath
		{
			get
			{
				return @"parsing\csharp\reparse";
			}
		}
	
    /// <summary>
    /// Filled by ActionsCollector during DoTest and read right after; DoTest makes a new list on
    /// every run, so comments from an earlier test don't carry over.
    /// </summary>
    public ArrayList actions = null;

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPos = GetCaretPosition();
      TestEditor textEditor = OpenEditor(testProject, caretPos);

      IDataContext dataContext = GetDataContext(textEditor);

      IProjectItem projectItem = (IProjectItem) dataContext.GetData("projectItem");

      actions = new ArrayList();
      // Comments are gathered from the tree as it stands before any edit, so text inserted by the
      // script is never read as a command.
      testProject.Accept(new ActionsCollector(this));

      // The first character is the command and the rest, with trailing blanks trimmed, is its
      // argument. So +abc inserts abc at the caret without moving it, -3 deletes the three
      // characters after the caret, and >5 or <5 moves the caret five forward or back. The
      // characters ',' and '=' and any unknown one do nothing.
      foreach (string s in actions)
      {
        // An empty comment text has no command character and would fail the indexing below.
        if (s.Length == 0)
          continue;

        string cmd = s.Substring(1).TrimEnd();

        switch (s.ToCharArray()[0])
        {
          case ',': continue;
          case '=': continue;
          case '+': textEditor.Document.InsertText(caretPos.Offset, cmd); break;
          case '-': textEditor.Document.DeleteText(new TextRange(caretPos.Offset, caretPos.Offset + Convert.ToInt32(cmd))); break;
          case '>': caretPos = new CaretPosition(caretPos.FileName, caretPos.Offset + Convert.ToInt32(cmd)); break;
          case '<': caretPos = new CaretPosition(caretPos.FileName, caretPos.Offset - Convert.ToInt32(cmd)); break;
        }
      }


      // There is one commit after all the edits, so the reparse under test covers the whole script
      // at once before the tree is dumped.
      PsiManager.GetInstance(projectItem.GetSolution()).Commit(projectItem);
      string parsedFile = DebugUtil.PsiToString(PsiManager.GetInstance((projectItem.GetSolution())).GetPsiFile(projectItem).ToTreeNode());

      // Output goes into the fixture's data folder under the item's file name plus .tmp, so
      // test01.cs gives test01.cs.tmp.
      string expectedFileName = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), 
        Path.GetFileName(projectItem.Location));
      
      StreamWriter actualFile = new StreamWriter(expectedFileName + ".tmp");
      actualFile.Write(parsedFile);
      actualFile.Close();

      Check(expectedFileName, @"text mismatch");
    }

    private void DoTest(string[] testDataFiles)
    {
      ArrayList testNames = new ArrayList();
      foreach (string testDataFile in testDataFiles)
      {
        testNames.Add(GetFullTestName(testDataFile));
      }

      DoTest(LocalTestDataPath, (string[]) testNames.ToArray(typeof(string)));
    }

    [Test] public void testReparser01() { DoTest(new string[] { "test01.cs" }); }
    [Test] public void testReparser02() { DoTest(new string[] { "test02.cs" }); }
    [Test] public void testReparser03() { DoTest(new string[] { "test03.cs" }); }
    [Test] public void testReparser04() { DoTest(new string[] { "test04.cs" }); }
    [Test] public void testReparser05() { DoTest(new string[] { "test05.cs" }); }
    [Test] public void testReparser06() { DoTest(new string[] { "test06.cs" }); }
    [Test] public void testReparser07() { DoTest(new string[] { "test07.cs" }); }

    class ActionsCollector : RecursiveProjectVisitor
    {
      private IncrementalReparseTest myOwner;

      public ActionsCollector(IncrementalReparseTest owner)
      {
        this.myOwner = owner;
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        IFile sourceFile = PsiManager.PsiFile(projectItem);
        ProcessTreeNode(sourceFile.ToTreeNode());
      }

      void ProcessTreeNode(ITreeNode node)
      {
        // Depth-first over children, so comments are added in document order.
        for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        {
          ICommentNode commentNode = child as ICommentNode;
          if (commentNode != null)
            myOwner.actions.Add(commentNode.CommentText);          

          ProcessTreeNode(child);
        }
      }
    }
  }
}
