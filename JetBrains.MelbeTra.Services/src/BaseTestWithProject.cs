/*
 * Runs a test against a solution built from configuration values. The solution configuration
 * creates the solution and then each project, and each project configuration adds its files and
 * then its assembly references. DoTestSolution stores the solution, opens it through
 * PrepareSolution and calls the abstract DoTest. It then always closes the solution and clears the
 * field, so Solution is null outside that call.
 */
using EnvDTE;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;

public abstract class BaseTestWithProject : BaseTest
{
  private TestSolution mySolution = null;

  protected abstract void DoTest();

  protected TestSolution Solution
  {
    get
    {
      return mySolution;
    }
  }

  /// <summary>
  /// Holds a solution file path and its projects. The projects array must not be null, or the
  /// foreach in CreateSolution throws.
  /// </summary>
  internal struct TestSolutionConfiguration
  {
    private TestProjectConfiguration[] myProjectsConfigurations;
    private string mySolutionFilePath;

    public TestSolutionConfiguration(string solutionFilePath, TestProjectConfiguration[] projectConfigurations)
    {
      mySolutionFilePath = solutionFilePath;
      myProjectsConfigurations = projectConfigurations;
    }

    public TestSolution CreateSolution()
    {
      TestSolution solution = (TestSolution) Shell.Instance.ProjectManager.CreateSolution(mySolutionFilePath);
      foreach (TestProjectConfiguration projectConfiguration in myProjectsConfigurations)
      {
        projectConfiguration.CreateProject(solution);
      }
      return solution;
    }
  }

  internal struct TestProjectConfiguration
  {
    private string[] myTestFiles;
    private string myProjectName;
    private string[] myLibraries;

    public TestProjectConfiguration(string projectName, string[] testFiles, string[] libraries)
    {
      myProjectName = projectName;
      myTestFiles = testFiles;
      myLibraries = libraries;
    }

    /// <summary>
    /// Both myTestFiles and myLibraries must be non-null. Files are created before references are
    /// added.
    /// </summary>
    public TestProject CreateProject(TestSolution solution)
    {
      TestProject project = (TestProject) solution.CreateProject(myProjectName);
      foreach (string testFile in myTestFiles)
      {
        project.CreateProjectFile(testFile);
      }
      foreach (string library in myLibraries)
      {
        project.AddAssemblyReference(library);
      }
      return project;
    }
  }

  /// <summary>
  /// An override that does not call this leaves the solution unopened when DoTest runs.
  /// </summary>
  protected virtual void PrepareSolution()
  {
    Solution.OpenSolution();
  }

  internal void DoTestSolution(TestSolutionConfiguration testSolutionConfiguration)
  {
    mySolution = testSolutionConfiguration.CreateSolution();
    try
    {
      PrepareSolution();
      DoTest();
    }
    finally
    {
      Shell.Instance.ProjectManager.CloseSolution(mySolution);
      mySolution = null;
    }
  }
}
