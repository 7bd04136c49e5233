/*
 * Resolves four types from two namespaces, A.B and X.Y, two in each. It shows them as a tree
 * grouped by namespace, expands every node and checks the dump.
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
  public class FindResultsViewTest_DeclaredElementItemsNamespaceGrouping : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      IDeclarationsCache declarationsCache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      
      // The names alternate between A.B and X.Y. Namespace grouping therefore has to gather items
      // that are not next to each other in the input array.
      ITypeElement[] typeElements = new ITypeElement[] { declarationsCache.GetTypeElementByCLRName("A.B.A"),  declarationsCache.GetTypeElementByCLRName("X.Y.B"), declarationsCache.GetTypeElementByCLRName("A.B.C"), declarationsCache.GetTypeElementByCLRName("X.Y.D") };
            
      // GetComponent returns an untyped component, and the cast throws InvalidCastException if it
      // is not a FindResultsViewManager.
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new DeclaredElementsProvider(typeElements, FindResultsItemsDisplayMode.Tree));
      findResView.Grouping = Grouping.NAMESPACES;
      findResView.MergeOccurences = false;
      // Expanding happens after grouping and merging are set, so the expanded nodes are the
      // namespace groups.
      findResView.ExpandAll();
            
      Check("TestDeclaredElementItemsNamespaceGrouping", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestDeclaredElementItemsNamespaceGrouping()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestDeclaredElementItemsNamespaceGrouping.cs")});
    }
  }
}
