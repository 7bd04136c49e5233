/*
 * Integration tests that change a project model while an editor is open and check that the
 * editor's error highlighting follows each change. Each test opens a solution and one source file
 * through the Shell.Instance managers, asserts the starting highlighting state, then applies a
 * change and its reverse, asserting after each step. Project handles are looked up by name in the
 * open solution, so the solution must be opened first; every test closes it at the end.
 */
using EnvDTE;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.IntegrationTests
{
  [IntegrationTestFixtureAttribute]
  public class ModifyProjectTest : BaseIntegrationTest
  {
    protected override string LocalTestDataPath
    {
      get { return @"ModifyProject"; }
    }

    public ModifyProjectTest(string testDataPath) : base(testDataPath)
    {
    }

    [IntegrationTestCaseAttribute]
    public void testAddRemoveFile()
    {
      // Class1.cs starts with errors; the later asserts show these depend on Class2.cs, which is
      // not yet part of TestProject.
      ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"solution1.sln"));
      IEditor editor = Shell.Instance.EditorManager.OpenEditor(GetFullTestPath(@"TestProject\Class1.cs"));
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));

      IProject project = solution.GetProject(@"TestProject");
      // Adds Class2.cs to the project; the next assert checks that a lookup by path through the
      // solution returns this same item instance, not merely an equal one.
      IProjectItem newItem = project.CreateProjectFile(GetFullTestPath(@"TestProject\Class2.cs"));
      Logger.Assert(solution.FindProjectItem(newItem.Location) == newItem);

      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      newItem.Remove();
      // After Remove the item is marked invalid, yet its Location is still read below to confirm
      // the solution no longer finds anything at that path.
      Logger.Assert(newItem.IsValid == false);
      Logger.Assert(solution.FindProjectItem(newItem.Location) == null);
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      Shell.Instance.ProjectManager.CloseSolution(solution);
    }

    [IntegrationTestCaseAttribute]
    public void testAddRemoveReference()
    {
      ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"solution1.sln"));
      // Class3.cs starts with errors that clear only once System.Windows.Forms is referenced; the
      // returned reference is the handle later passed to RemoveAssemblyReference.
      IEditor editor = Shell.Instance.EditorManager.OpenEditor(GetFullTestPath(@"TestProject\Class3.cs"));
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));

      IProject project = solution.GetProject(@"TestProject");
      IAssemblyReference reference = project.AddAssemblyReference(@"System.Windows.Forms");

      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      project.RemoveAssemblyReference(reference);
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      Shell.Instance.ProjectManager.CloseSolution(solution);
    }

    [IntegrationTestCaseAttribute]
    public void testAddRemoveProjectReference()
    {
      ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"solution2.sln"));
      IEditor editor = Shell.Instance.EditorManager.OpenEditor(GetFullTestPath(@"WindowsApplication1\Form1.cs"));
      // In solution2, Form1.cs is clean at the start because WindowsApplication1 already
      // references ClassLibrary1, so dropping and restoring that reference must toggle the errors.
      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));

      IProject libraryProject = solution.GetProject(@"ClassLibrary1");
      IProject windowsProject = solution.GetProject(@"WindowsApplication1");
      Logger.Assert(libraryProject != null && windowsProject != null);
      windowsProject.RemoveProjectReference(libraryProject);
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      windowsProject.AddProjectReference(libraryProject);
      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      Shell.Instance.ProjectManager.CloseSolution(solution);
    }

    [IntegrationTestCaseAttribute]
    public void testAddRemoveProject()
    {
      ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"solution2.sln"));
      IEditor editor = Shell.Instance.EditorManager.OpenEditor(GetFullTestPath(@"WindowsApplication1\Form1.cs"));
      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));

      IProject libraryProject = solution.GetProject(@"ClassLibrary1");
      IProject windowsProject = solution.GetProject(@"WindowsApplication1");
      Logger.Assert(libraryProject != null && windowsProject != null);
      solution.RemoveProject(libraryProject);
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      // Adding the project back yields a new IProject, so the variable is reassigned; the
      // reference from WindowsApplication1 does not return with it, and the errors remain until
      // AddProjectReference is called with the new instance.
      libraryProject = solution.AddProject(GetFullTestPath(@"ClassLibrary1\ClassLibrary1.csproj"));
      
      Logger.Assert(IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      windowsProject.AddProjectReference(libraryProject);
      Logger.Assert(!IntegrationTestsUtil.IsHighlightedWithErrors(editor));
      Shell.Instance.ProjectManager.CloseSolution(solution);
    }
  }
}
