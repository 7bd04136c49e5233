/*
 * Takes members Foo and Bar from types A and B and shows the four members as a tree grouped by
 * type. It expands the tree and checks the dump.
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
  public class FindResultsViewTest_DeclaredElementItemsTypeGrouping : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      IDeclarationsCache declarationsCache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      
      // Each [0] keeps only the first member GetMembers returns for that name, so an overloaded
      // name adds just one entry. If a name has no member, the index throws. The four members come
      // from only two types, two from each.
      ITypeMember[] typeMembers = new ITypeMember[] { declarationsCache.GetTypeElementByCLRName("A").GetMembers("Foo")[0], declarationsCache.GetTypeElementByCLRName("A").GetMembers("Bar")[0], declarationsCache.GetTypeElementByCLRName("B").GetMembers("Foo")[0], declarationsCache.GetTypeElementByCLRName("B").GetMembers("Bar")[0] };
            
      // GetComponent returns an untyped component, and the cast throws InvalidCastException if it
      // is not a FindResultsViewManager.
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new DeclaredElementsProvider(typeMembers, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.TYPES;
      // ExpandAll comes after grouping, so the dump shows the members beneath their type groups
      // instead of collapsed groups.
      findResView.ExpandAll();
            
      Check("TestDeclaredElementItemsTypeGrouping", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestDeclaredElementItemsTypeGrouping()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestDeclaredElementItemsTypeGrouping.cs")});
    }
  }
}
