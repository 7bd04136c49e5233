/*
 * Tests ModifyUtil.ReplaceChild on a file opened in a test editor with caret markers. DoTest finds
 * one node at the first of GetCaretPositions and one at GetCaretPosition, and passes them to
 * ReplaceChild in that order. It then writes the changed file text to a .tmp file for Check.
 */
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;

using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class ModifyUtilTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get { return @"psi\modifyUtil"; }
    }

    public ModifyUtilTest()
    {
    }

    /// <summary>
    /// Returns the outermost node that starts exactly at caretPos, climbing up from the token
    /// there. If the token at 40, its parent and its grandparent all start at 40 and the next
    /// ancestor starts at 35, the grandparent is returned. Returns null when no token is found.
    /// </summary>
    private ITreeNode FindSuitableNode(IFileNode fileNode, int caretPos)
    {
      ITreeNode node = fileNode.FindTokenAt(caretPos);
      if (node == null)
        return null;
      while (node.Parent != null && node.Parent.GetStartOffset() == caretPos)
        node = node.Parent;

      return node;
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      CaretPosition targetPosition = GetCaretPositions()[0];

      TestEditor editor = OpenEditor(testProject, caretPosition);

      IDataContext dataContext = GetDataContext(editor);
      IProjectItem projectItem = (IProjectItem) dataContext.GetData("projectItem");
      IFile file = PsiManager.GetInstance(((IProjectModelElement) projectItem).GetSolution()).GetPsiFile(projectItem);

      IFileNode fileNode = (IFileNode) file.ToTreeNode();

      // Set on the shared settings instance before the replacement, so ReplaceChild runs with this
      // setting.
      CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope = false;
      ModifyUtil.ReplaceChild(FindSuitableNode(fileNode, targetPosition.Offset),
        FindSuitableNode(fileNode, caretPosition.Offset));

      // GetFileName keeps the extension, so test01.cs writes test01.cs.tmp.
      string path = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath),
        Path.GetFileName(projectItem.Location));

      StreamWriter sw = new StreamWriter(path + ".tmp");
      // The text is read from fileNode after the change, so it shows the file as ReplaceChild left
      // it.
      sw.WriteLine(fileNode.GetText());

      sw.Close();
      Check(path, "text mismatch");
    }

    [Test] public void test01()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test01.cs"));
    }

    [Test] public void test02()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test02.cs"));
    }

    [Test] public void test03()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test03.cs"));
    }

    [Test] public void test04()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test04.cs"));
    }

    [Test] public void test05()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test05.cs"));
    }

    [Test] public void test06()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test06.cs"));
    }

    [Test] public void test07()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test07.cs"));
    }
  }
}
