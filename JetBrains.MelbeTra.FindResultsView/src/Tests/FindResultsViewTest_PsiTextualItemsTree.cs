/*
 * Shows caret-movement text items as a tree grouped by namespaces, types and members, expands
 * every node and checks the dump.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_PsiTextualItemsTree : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      // ExpandAll is the only step after setup, so this dump is the grouped tree with no
      // navigation, collapsing or rerun.
      findResView.ExpandAll();
            
      Check("TestPsiTextualItemsTree", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();

    }
    
          
    [Test]
    public void TestPsiTextualItemsTree()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestPsiTextualItemsTree.cs")});
    }
  }
}
