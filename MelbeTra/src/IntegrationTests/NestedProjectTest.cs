/*
 * Opens RootProject.sln, walks its project items with a recursive visitor and asserts that each
 * source file opened in an editor is highlighted without errors. The solution is closed in a
 * finally block, so it is closed even when a visit throws.
 */
using NUnit.Framework;


using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.IntegrationTests
{
  public class NestedProjectTest : BaseIntegrationTest
  {
    public NestedProjectTest(string testDataPath) : base(testDataPath)
    {
    }

    protected override string LocalTestDataPath
    {
      get { return @"NestedProjects"; }
    }

    [IntegrationTestCaseAttribute]
    public void testOpenWithoutErrors()
    {
      ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"RootProject.sln"));
      try
      {
        solution.Accept(new MyProjectVisitor());
      }
      finally
      {
        Shell.Instance.ProjectManager.CloseSolution(solution);
      }
    }
    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      public override void VisitProjectItem(IProjectItem projectItem)
      {
        // The base call comes first to keep the recursive traversal going; files for which
        // OpenEditor returns null are skipped rather than asserted.
        base.VisitProjectItem(projectItem);
        if (projectItem.GetKind() == ProjectItemType.SOURCE_FILE)
        {
          IEditor editor = Shell.Instance.EditorManager.OpenEditor(projectItem.Location);
          if (editor != null)
          {
            Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));
          }
        }
      }
    }
  }
}
