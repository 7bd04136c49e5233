/*
 * Checks how a list section shows a text item after the text under it is overwritten. The base
 * class's provider turns the single caret movement in the test data into one item, which is shown
 * in list mode with merging off. One character at the item's start is then replaced with five
 * asterisks, and the window's text is compared with the stored gold output.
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
  public class FindResultsViewTest_TextualItemsInvalidateListSections : FindResultsViewTestBase
  {
    /// <summary>
    /// Replaces the first character of the item's range after the window is shown. The check
    /// records how the window shows an item whose text was overwritten.
    /// </summary>
    protected override void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      // The item and the edit both use element zero, so the test data must hold exactly one caret
      // movement.
      Logger.Assert(caretMovements.Length == 1, "caretMovements.Length == 1");

      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.List));
      view.MergeOccurences = false;
      
      IProjectItem projectItem = GetProjectFile(caretMovements[0].SourcePosition.FileName);
      IDocument document = DocumentManager.GetInstance(Solution).GetDocument((IProjectFile) projectItem);
      // The range covers one character, so the text after it shifts right by four. For example,
      // with source offset 10 the character at 10 is replaced, and what was at 11 now sits at 15.
      document.ReplaceText(new TextRange(caretMovements[0].SourcePosition.Offset, caretMovements[0].SourcePosition.Offset + 1), "*****");
      Check("TestTextualItemsInvalidateListSections", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestTextualItemsInvalidateListSections()
    {
      DoTestFiles(GetTestDataFilePath("TestTextualItemsInvalidateListSections.cs"));
    }
  }
}
