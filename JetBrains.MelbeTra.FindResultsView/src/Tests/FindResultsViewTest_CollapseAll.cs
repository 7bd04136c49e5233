/*
 * Shows caret-movement items as a tree grouped by namespaces, types and members, collapses every
 * node, and checks the text dump of the collapsed tree.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  /// <summary>
  /// NUnit skips this fixture while the Ignore attribute stays on it.
  /// </summary>
  [Ignore("Test doesn't work well on build machine")]
  [TestFixture]
  public class FindResultsViewTest_CollapseAll : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      // Collapsing comes after grouping, so the nodes being collapsed are the ones built by the
      // namespace-type-member grouping.
      findResView.CollapseAll();
            
      // ToString is called after CollapseAll, so the compared text reflects the collapsed state.
      Check("TestCollapseAll", findResView.ToString(), "Tree contents check failed");
      
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestCollapseAll()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestCollapseAll.cs")});
    }
  }
}
