/*
 * Resolves four types by CLR name in the project's declarations cache and shows them as a tree
 * grouped by directory and file. It expands the tree and checks its dump. The test passes two data
 * files, so the grouping has two source files to place the types under.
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
  public class FindResultsViewTest_DeclaredElementItemsDirectoryFileGrouping : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      // The cache scope is built from this project only, so the names below are looked up among
      // its declarations.
      IDeclarationsCache declarationsCache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      
      ITypeElement[] typeElements = new ITypeElement[] { declarationsCache.GetTypeElementByCLRName("A"),  declarationsCache.GetTypeElementByCLRName("B"), declarationsCache.GetTypeElementByCLRName("C"), declarationsCache.GetTypeElementByCLRName("D") };
            
      // GetComponent returns an untyped component, and the cast throws InvalidCastException if it
      // is not a FindResultsViewManager.
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new DeclaredElementsProvider(typeElements, FindResultsItemsDisplayMode.Tree));
      findResView.Grouping = Grouping.DIRECTORIES_FILES;
      findResView.MergeOccurences = false;
      // ExpandAll runs before ToString, so the dump is taken with every node expanded rather than
      // only the top-level directory groups.
      findResView.ExpandAll();
            
      Check("TestDeclaredElementItemsDirectoryFileGrouping", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestDeclaredElementItemsDirectoryFileGrouping()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestDeclaredElementItemsDirectoryFileGrouping1.cs"),
                  GetTestDataFilePath("TestDeclaredElementItemsDirectoryFileGrouping2.cs")});
    }
  }
}
