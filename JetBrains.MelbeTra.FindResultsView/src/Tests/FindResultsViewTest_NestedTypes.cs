/*
 * Gathers declared elements from several nesting levels in namespace X.Y.Z: member C of B, which
 * is nested in A; member D of A; member F of E; and type E itself. It shows them grouped by
 * namespaces and types, expands the tree and checks the dump.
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
  public class FindResultsViewTest_NestedTypes : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      IDeclarationsCache declarationsCache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      
      // The cast is needed because B's own members are reached through ITypeElement. It throws
      // InvalidCastException if B is not a type element. Putting E next to its member F places a
      // type and one of its members in the same result set.
      IDeclaredElement[] declaredElements = new IDeclaredElement[] { ((ITypeElement) (declarationsCache.GetTypeElementByCLRName("X.Y.Z.A").GetMembers("B")[0])).GetMembers("C")[0], declarationsCache.GetTypeElementByCLRName("X.Y.Z.A").GetMembers("D")[0], declarationsCache.GetTypeElementByCLRName("X.Y.Z.E").GetMembers("F")[0], declarationsCache.GetTypeElementByCLRName("X.Y.Z.E") };
            
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new DeclaredElementsProvider(declaredElements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES;
      // Expanding all nodes puts every nesting level into the dump.
      findResView.ExpandAll();
            
      Check("TestNestedTypes", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }

    [Test]
    public void TestNestedTypes()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestNestedTypes.cs")});
    }
  }
}
