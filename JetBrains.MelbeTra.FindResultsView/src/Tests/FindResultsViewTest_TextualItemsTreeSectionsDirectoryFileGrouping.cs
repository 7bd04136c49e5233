/*
 * Turns each caret movement marked in two test data files into a textual item and shows the items
 * as a tree grouped by directory and then file. It then expands every node and checks the dump
 * against TestTextualItemsTreeSectionsDirectoryFileGrouping. The fixture carries NUnit's Ignore
 * attribute, so it is skipped.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [Ignore("Test doesn't work well on build machine")]
  [TestFixture]
  public class FindResultsViewTest_TextualItemsTreeSectionsDirectoryFileGrouping : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      Logger.Assert(caretMovements.Length > 0, "caretMovements.Length > ");

      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      view.Grouping = Grouping.DIRECTORIES_FILES;
      view.MergeOccurences = false;
      // Expanding all nodes before the dump puts every item under its directory and file nodes in
      // the expected text, rather than collapsed groups only.
      view.ExpandAll();
      Check("TestTextualItemsTreeSectionsDirectoryFileGrouping", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestTextualItemsTreeSectionsDirectoryFileGrouping()
    {
      DoTestFiles(GetTestDataFilePath("TestTextualItemsTreeSectionsDirectoryFileGrouping1.cs"),
                  GetTestDataFilePath("TestTextualItemsTreeSectionsDirectoryFileGrouping2.cs"));
    }
  }
}
