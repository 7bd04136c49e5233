/*
 * Opens solution1.sln, opens an editor for each source file the visitor reaches, and checks that
 * the editor manager then holds exactly that many editors, each bound to a document of this
 * solution. It then closes the solution, checks that no solution is current, and opens the same
 * path again.
 */
using System.Collections;

using NUnit.Framework;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.IntegrationTests
{
  [IntegrationTestFixtureAttribute]
  public class OpenSolutionTest : BaseIntegrationTest
  {
    protected override string LocalTestDataPath
    {
      get { return @"OpenSolution"; }
    }

    public OpenSolutionTest(string baseTestDataPath) : base(baseTestDataPath)
    {
    }

    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      public override void VisitProjectItem(IProjectItem projectItem)
      {
        if (projectItem.GetKind() == ProjectItemType.SOURCE_FILE)
        {
          IEditor editor = Shell.Instance.EditorManager.OpenEditor(projectItem.Location);
          if (editor != null)
          {
            // Only non-null editors are recorded, so the count compared in the test equals the
            // editors that actually opened.
            myOpenedEditors.Add(editor);
          }
        }
      }

      public IEditor[] GetOpenedEditors()
      {
        // ArrayList.ToArray with an element type builds a real IEditor array, which is what makes
        // this cast valid.
        return (IEditor[])myOpenedEditors.ToArray(typeof(IEditor));
      }

      private ArrayList myOpenedEditors = new ArrayList();
    }

    [IntegrationTestCaseAttribute]
    public void testOpenCloseReopen()
    {
      string solutionPath = GetFullTestPath(@"solution1.sln");

      Shell.Instance.ProjectManager.OpenSolution(solutionPath);
      
      // The solution is read through GetCurrentSolution rather than from the OpenSolution result,
      // so the test also relies on the opened solution becoming current.
      ISolution solution = Shell.Instance.ProjectManager.GetCurrentSolution();
      MyProjectVisitor visitor = new MyProjectVisitor();
      solution.Accept(visitor);
      
      IEditor[] editors = Shell.Instance.EditorManager.GetAllEditors();
      // The counts can match only if no other editors were already open when this test started.
      Logger.Assert(editors.Length == visitor.GetOpenedEditors().Length);
      foreach (IEditor editor in editors)
      {
        Logger.Assert(editor.Document.ProjectItem.GetSolution() == solution);
      }

      Shell.Instance.ProjectManager.CloseSolution(solution);
      Logger.Assert(Shell.Instance.ProjectManager.GetCurrentSolution() == null);

      Shell.Instance.ProjectManager.OpenSolution(solutionPath);

      Shell.Instance.ProjectManager.CloseSolution(solution);
    }
  }
}
