/*
 * Shows the type X.Y.Z.C from the project's declarations in a flat, ungrouped list and compares
 * the view's text dump with the stored TestDeclaredElements expectation. The view is disposed
 * afterwards when it supports disposal.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_DeclaredElements : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      // Finds the type by its CLR name in the project-scoped declarations cache, so the test data
      // file must declare it.
      IDeclarationsCache cache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      ITypeElement typeElement = cache.GetTypeElementByCLRName("X.Y.Z.C");
      Logger.Assert(typeElement != null, "typeElement != null");
      
      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new DeclaredElementsProvider(new IDeclaredElement[]{typeElement}, FindResultsItemsDisplayMode.List));
      // Grouping and merging are turned off before the dump so that the expected text lists the
      // element as a plain row.
      view.Grouping = Grouping.NONE;
      view.MergeOccurences = false;
      Check("TestDeclaredElements", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestDeclaredElements()
    {
      DoTestFiles(GetTestDataFilePath("TestDeclaredElements.cs"));
    }
  }
}
