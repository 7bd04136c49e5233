/*
 * Shows one text item, built from the test data's caret movement, in a list section. The window's
 * text is then compared with the stored gold output, with no document edit in between. The item's
 * range runs from the movement's source offset to its target offset.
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
  public class FindResultsViewTest_TextualItemsListSections : FindResultsViewTestBase
  {
    /// <summary>
    /// The test data must hold exactly one caret movement, which becomes the one item in the list
    /// section.
    /// </summary>
    protected override void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      Logger.Assert(caretMovements.Length == 1, "caretMovements.Length == 1");

      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.List));
      view.MergeOccurences = false;
      Check("TestTextualItemsListSections", view.ToString(), "Tree contents check failed");
      
      // The view is released only if it implements IDisposable; otherwise the cast gives null and
      // the test skips the disposal.
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestTextualItemsListSections()
    {
      DoTestFiles(GetTestDataFilePath("TestTextualItemsListSections.cs"));
    }
  }
}
