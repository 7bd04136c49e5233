/*
 * Shows the single text item from the test data in a tree section and compares the window's text
 * with the stored gold output. The steps match the list-section test, except that the provider
 * gets tree mode and grouping is set before the check.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_TextualItemsTreeSections : FindResultsViewTestBase
  {
    /// <summary>
    /// Tree mode with grouping turned off, so the single item appears without directory or file
    /// levels above it.
    /// </summary>
    protected override void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      Logger.Assert(caretMovements.Length == 1, "caretMovements.Length == 1");

      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      // Grouping is set after the view is shown and before ToString, so the gold text records the
      // ungrouped layout.
      view.Grouping = Grouping.NONE;
      view.MergeOccurences = false;
      Check("TestTextualItemsTreeSections", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestTextualItemsTreeSections()
    {
      DoTestFiles(GetTestDataFilePath("TestTextualItemsTreeSections.cs"));
    }
  }
}
