/*
 * Shows one textual item built from a single caret movement in a list and inserts five asterisks
 * into the document at the item's start offset. It then checks how the view presents the item
 * after the edit, against TestTextualItemsUpdateListSections. The view is disposed afterwards if
 * it supports disposal.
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
  public class FindResultsViewTest_TextualItemsUpdateListSections : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      // Exactly one movement is required because the edit below targets the first movement's file
      // and offset.
      Logger.Assert(caretMovements.Length == 1, "caretMovements.Length == 1");

      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.List));
      view.MergeOccurences = false;
      
      IProjectItem projectItem = GetProjectFile(caretMovements[0].SourcePosition.FileName);
      IDocument document = DocumentManager.GetInstance(Solution).GetDocument((IProjectFile) projectItem);
      // The insertion lands exactly at the item's start offset after the view is open, so the dump
      // reflects the item once the document has changed under it.
      document.InsertText(caretMovements[0].SourcePosition.Offset, "*****");
      Check("TestTextualItemsUpdateListSections", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestTextualItemsUpdateListSections()
    {
      DoTestFiles(GetTestDataFilePath("TestTextualItemsListSections.cs"));
    }
  }
}
