/*
 * Opens the view on a provider with two empty list sections and checks the view's text dump
 * against TestEmptyListSections, then disposes the view if it can be disposed.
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
  public class FindResultsViewTest_EmptyListSelection : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new EmptyListSectionsProvider());
      view.MergeOccurences = false;
      Check("TestEmptyListSections", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }
    
    [Test]
    public void TestEmptyTree()
    {
      // No test data files are loaded because the provider's content does not depend on the
      // project.
      DoTestFiles();
    }
  }
}
