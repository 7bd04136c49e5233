/*
 * Opens the view on a provider with no sections, checks its dump against TestEmptyTree with no
 * test data files, and disposes the view if it supports disposal.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_EmptyTree : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof (FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new EmptyTreeProvider());
      view.MergeOccurences = false;
      Check("TestEmptyTree", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }
    
    [Test]
    public void TestEmptyTree()
    {
      DoTestFiles();
    }
  }
}
