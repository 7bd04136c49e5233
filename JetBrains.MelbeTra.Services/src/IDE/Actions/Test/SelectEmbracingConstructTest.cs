/*
 * Tests selection expansion. From the marked caret, the range is widened with
 * SelectEmbracingConstruct until it becomes invalid. Each step writes the file text with the range
 * wrapped in '|' to a .tmp file, which Check compares with the expected output. After that,
 * CheckRangeTreeValidity starts an expansion chain from offsets across the file and records each
 * step as a child-to-parent edge in myTreeNodes. It asserts that every range has a single parent
 * and that any two overlapping ranges are nested along those parent links.
 */
using System.Text;
using System.Collections;
using System.IO;
using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;



namespace IDE.Actions.Test
{
  [TestFixture]
  public class SelectEmbracingConstructTest: BaseTestWithEditor
  {
    /// <summary>
    /// Maps each TextRange seen during expansion to its TreeNode. It is rebuilt by every
    /// CheckRangeTreeValidity call and is read by AddTreeRib and CheckIsParent.
    /// </summary>
    private Hashtable myTreeNodes;

    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\selectEmbracingConstruct";
      }
    }

    /// <summary>
    /// An InvalidRange parent marks a range with no recorded parent yet, which is the top of a
    /// chain. The same child is appended again each time an edge is recorded, so the child list can
    /// hold repeats.
    /// </summary>
    class TreeNode
    {
      public TextRange myParent = TextRange.InvalidRange;
      public ArrayList myChilds = new ArrayList ();
    }

    /// <summary>
    /// Records the edge from a range to the range that expansion produced from it, creating entries
    /// for either end when missing. If the child already has a different valid parent, the assert
    /// fires, because expansion from one range must always give the same result whichever offset
    /// the chain started from.
    /// </summary>
    private void AddTreeRib (TextRange child, TextRange parent)
    {
      if (!myTreeNodes.ContainsKey (parent))
      {
        TreeNode treeNode = new TreeNode();
        treeNode.myParent = TextRange.InvalidRange;
        myTreeNodes [parent] = treeNode;
      }
      ((TreeNode)myTreeNodes[parent]).myChilds.Add(child);

      if (!myTreeNodes.ContainsKey (child))
      {
        TreeNode treeNode = new TreeNode();
        myTreeNodes [child] = treeNode;
      }
      TreeNode childNode = ((TreeNode)myTreeNodes [child]);
      if (childNode.myParent.IsValid && (childNode.myParent != parent))
      {
        Logger.Assert(false, "Tree invalid");
      }
      childNode.myParent = parent;
    }

    /// <summary>
    /// Follows parent links upward from child and returns true on reaching parent, including when
    /// the two are already equal. It returns false if the chain reaches an invalid range or a range
    /// with no entry.
    /// </summary>
    private bool CheckIsParent(TextRange child, TextRange parent)
    {
      while (child != parent)
      {
        if (!child.IsValid) return false;
        if (!myTreeNodes.ContainsKey(child)) return false;
        child = ((TreeNode)myTreeNodes [child]).myParent;
      }
      return true;
    }

    private void CheckRangeTreeValidity(IFileNode fileNode)
    {
      myTreeNodes = new Hashtable();

      // building
      int l = fileNode.GetLength();
      // The end offset is included, so a file of length 5 starts chains at offsets 0 through 5,
      // which is six chains.
      for (int offset = 0; offset <= l; offset++)
      {
        ITokenNode t = fileNode.FindTokenAt(offset);
        // Inside a string literal token, only the token's start offset starts a chain. Every other
        // offset, including one with no token, starts its own chain.
        if (t == null || t.GetTokenType() != JetBrains.MelbeTra.Lexing.CSharpTokenType.STRING_LITERAL
          || t.GetStartOffset() == offset)
        {
          // Each chain begins with an empty range at the offset and records every consecutive pair
          // as an edge. It ends when Execute returns an invalid range.
          for (TextRange range = new TextRange(offset); range.IsValid; )
          {
            TextRange range2 = SelectEmbracingConstruct.Execute(fileNode, range);
            if (range2.IsValid)
            {
              AddTreeRib(range, range2);
            }

            range = range2;
          }
        }
      }

      // checking
      foreach (DictionaryEntry entry1 in myTreeNodes)
      {
        TextRange range1 = (TextRange)entry1.Key;

        foreach (DictionaryEntry entry2 in myTreeNodes)
        {
          TextRange range2 = (TextRange)entry2.Key;

          if (range1 == range2) continue;
          // Disjoint ranges are skipped, and ranges that only touch count as disjoint. For
          // example, [0,5) and [5,9) are skipped because 5 <= 5.
          if (range1.StartOffset >= range2.EndOffset || range1.EndOffset <= range2.StartOffset) continue;

          // When one range holds the other under StrictContainedIn, the inner range must reach the
          // outer one through parent links.
          if (range1.StrictContainedIn(range2))
          {
            if (!CheckIsParent(range1, range2))
            {
              Logger.Assert(false);
            }
          }
          else if (range2.StrictContainedIn(range1))
          {
            if (!CheckIsParent(range2, range1))
            {
              Logger.Assert(false);
            }
          }
          else
          {
            // The ranges overlap but neither holds the other under StrictContainedIn. A set of
            // nested selections must never contain such a pair.
            Logger.Assert(false);
          }
        }
      }

    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition position = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, position);
      IDataContext context = GetDataContext(editor);
      IProjectItem item = (IProjectItem)context.GetData("projectItem");
      // The PSI file for the opened project item supplies the tree that both the selection steps
      // and the tree check work on.
      IFile file = PsiManager.GetInstance(item.GetSolution()).GetPsiFile(item);
      IFileNode fileNode = (IFileNode) file.ToTreeNode();

      string fileName = Path.GetFileName(item.Location);
      StreamWriter outputWriter = new StreamWriter (GetFullTestName(fileName + ".tmp"));

      // The first expansion starts from the empty range at the caret offset.
      TextRange range = SelectEmbracingConstruct.Execute(fileNode, new TextRange(position.Offset));
      while (range.IsValid)
      {
        StringBuilder builder = new StringBuilder ();
        fileNode.GetText(builder);
        // The end marker is inserted first so the start offset still points to the same place. For
        // text "abcdefg" and range [2,5), this gives "abcde|fg" and then "ab|cde|fg".
        builder.Insert(range.EndOffset, "|");
        builder.Insert(range.StartOffset, "|");
        outputWriter.WriteLine(builder.ToString());
        outputWriter.WriteLine(@"---------------------------------------------------------");

        range = SelectEmbracingConstruct.Execute(fileNode, range);
      }
      // Closing flushes the buffered lines into the .tmp file before Check runs.
      outputWriter.Close();

      Check(fileName, "text mismatch");
      CheckRangeTreeValidity(fileNode);
    }

    /// <summary>
    /// Resolves the file name to its full test path and runs it under LocalTestDataPath. Each
    /// testNN method below passes its own same-named file.
    /// </summary>
    private void DoTest(string testDataFile)
    {
      DoTest(LocalTestDataPath, GetFullTestName(testDataFile));
    }

    [Test]
    public void test01()
    {
      DoTest("test01.cs");
    }

    [Test]
    public void test02()
    {
      DoTest("test02.cs");
    }

    [Test]
    public void test03()
    {
      DoTest("test03.cs");
    }

    [Test]
    public void test04()
    {
      DoTest("test04.cs");
    }

    [Test]
    public void test05()
    {
      DoTest("test05.cs");
    }

    [Test]
    public void test06()
    {
      DoTest("test06.cs");
    }

    [Test]
    public void test07()
    {
      DoTest("test07.cs");
    }

    [Test]
    public void test08()
    {
      DoTest("test08.cs");
    }

    [Test]
    public void test09()
    {
      DoTest("test09.cs");
    }

    [Test]
    public void test10()
    {
      DoTest("test10.cs");
    }

    [Test]
    public void test11()
    {
      DoTest("test11.cs");
    }

    [Test]
    public void test12()
    {
      DoTest("test12.cs");
    }

    [Test]
    public void test13()
    {
      DoTest("test13.cs");
    }

    [Test]
    public void test14()
    {
      DoTest("test14.cs");
    }

    [Test]
    public void test15()
    {
      DoTest("test15.cs");
    }

    [Test]
    public void test16()
    {
      DoTest("test16.cs");
    }

    [Test]
    public void test17()
    {
      DoTest("test17.cs");
    }

    [Test]
    public void test18()
    {
      DoTest("test18.cs");
    }

    [Test]
    public void test19()
    {
      DoTest("test19.cs");
    }

    [Test]
    public void test20()
    {
      DoTest("test20.cs");
    }

    [Test]
    public void test21()
    {
      DoTest("test21.cs");
    }

    [Test]
    public void test22()
    {
      DoTest("test22.cs");
    }

    [Test]
    public void test23()
    {
      DoTest("test23.cs");
    }

    [Test]
    public void test24()
    {
      DoTest("test24.cs");
    }

    [Test]
    public void test25()
    {
      DoTest("test25.cs");
    }

    [Test]
    public void test26()
    {
      DoTest("test26.cs");
    }

    [Test]
    public void test27()
    {
      DoTest("test27.cs");
    }

    [Test]
    public void test28()
    {
      DoTest("test28.cs");
    }

    [Test]
    public void test29()
    {
      DoTest("test29.cs");
    }

    [Test]
    public void test30()
    {
      DoTest("test30.cs");
    }

    [Test]
    public void test31()
    {
      DoTest("test31.cs");
    }

    [Test]
    public void test32()
    {
      DoTest("test32.cs");
    }

    [Test]
    public void test33()
    {
      DoTest("test33.cs");
    }

    [Test]
    public void test34()
    {
      DoTest("test34.cs");
    }

    [Test]
    public void test35()
    {
      DoTest("test35.cs");
    }

    [Test]
    public void test36()
    {
      DoTest("test36.cs");
    }

    [Test]
    public void test37()
    {
      DoTest("test37.cs");
    }

    [Test]
    public void test38()
    {
      DoTest("test38.cs");
    }
  }
}
