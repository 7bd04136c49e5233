/*
 * Checks documentation comment references and doc comment errors in a test file and writes what it
 * finds to a .tmp file for Check. DoTest opens the file in an editor and takes the PSI file of its
 * project item. CollectReferences then walks the whole tree, gathering IDocCommentReference
 * objects and IDocCommentBlockNode nodes into two lists. Each reference is written as the full
 * file text with bars around its range, followed by what it resolves to. After all references,
 * each block error is written, marked the same way.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using NUnit.Framework;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;

using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class DocCommentReferenceTest : BaseTestWithEditor
  {
    /// <summary>
    /// Both lists are rebuilt in each DoTest and filled in tree order by CollectReferences.
    /// </summary>
    private ArrayList myReferences;
    private ArrayList myDocCommentBlocks;

    protected override string LocalTestDataPath
    {
      get { return "psi\\docCommentReference"; }
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);

      IDataContext dataContext = GetDataContext(editor);
      IProjectItem projectItem = (IProjectItem)dataContext.GetData("projectItem");
      IFile file = PsiManager.GetInstance(((IProjectModelElement)projectItem).GetSolution()).GetPsiFile(projectItem);

      myReferences = new ArrayList();
      myDocCommentBlocks = new ArrayList();
      CollectReferences(file);

      // The output name drops the source extension: test03.cs gives test03.tmp in the test data
      // folder.
      string path = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath),
        Path.GetFileNameWithoutExtension(projectItem.Location));
      StreamWriter sw = new StreamWriter(path + ".tmp");

      foreach (IReference reference in myReferences)
      {
        sw.WriteLine(CreateRangeMark(file, reference.GetRange()));
        string resolveTo = "Resolve To: ";
        // An unresolved reference prints "Resolve To: null" instead of failing the test.
        if (reference.Resolve() == null)
          resolveTo += "null";
        else
          resolveTo += reference.Resolve().ToString();
        sw.WriteLine(resolveTo);
        sw.WriteLine("------------------------------------------------------------");
      }

      foreach (IDocCommentBlockNode node in myDocCommentBlocks)
      {
        foreach (IDocCommentError error in node.GetErrors())
        {
          // Error ranges are relative to their block, so they are moved by the block's start
          // offset; an error at 3..7 in a block starting at 120 marks 123..127 in the file text.
          sw.WriteLine(CreateRangeMark(file, error.LocalRange.Move(node.GetStartOffset())));
          sw.WriteLine("Error: " + error.Type);
        }
      }

      sw.Close();

      Check(path, "text mismatch");
    }

    /// <summary>
    /// Returns the whole file text with "|" around the range. The end bar goes in first so the
    /// start offset is still valid: for range 10..14 the bar at 14 is placed, then the one at 10,
    /// and the marks enclose the original characters 10 to 13.
    /// </summary>
    private string CreateRangeMark(IFile file, TextRange range)
    {
      StringBuilder sb = new StringBuilder();
      file.ToTreeNode().GetText(sb);
      sb.Insert(range.EndOffset, "|");
      sb.Insert(range.StartOffset, "|");
      return sb.ToString();
    }

    /// <summary>
    /// Pre-order walk: an element's own references are checked before its children's, so output
    /// follows document order for nested nodes. Any other kind of reference is ignored.
    /// </summary>
    private void CollectReferences(IElement element)
    {
      IReference[] references = element.GetReferences();
      foreach (IReference reference in references)
      {
        if (reference is IDocCommentReference)
          myReferences.Add(reference);
      }

      if (element.ToTreeNode() is IDocCommentBlockNode)
        myDocCommentBlocks.Add(element.ToTreeNode());

      for (ITreeNode node = element.ToTreeNode().FirstChild; node != null; node = node.NextSibling)
      {
        CollectReferences(node.ToElement());  
      }
    }

    /// <summary>
    /// Each test feeds the matching testNN.cs from psi\docCommentReference to DoTest, and the
    /// output file is named after it.
    /// </summary>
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

    [Test] public void test08()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test08.cs"));
    }

    [Test] public void test09()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test09.cs"));
    }

    [Test] public void test10()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test10.cs"));
    }

    [Test] public void test11()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test11.cs"));
    }

    [Test] public void test12()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test12.cs"));
    }

    [Test] public void test13()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test13.cs"));
    }

    [Test] public void test14()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test14.cs"));
    }

    [Test] public void test15()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test15.cs"));
    }

    [Test] public void test16()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test16.cs"));
    }

    [Test] public void test17()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test17.cs"));
    }

    [Test] public void test18()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test18.cs"));
    }

    [Test] public void test19()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test19.cs"));
    }

    [Test] public void test20()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test20.cs"));
    }
  }
}
