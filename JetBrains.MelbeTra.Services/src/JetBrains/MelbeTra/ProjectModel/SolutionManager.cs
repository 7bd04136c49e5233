using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
  /// <summary>
  /// Opens, creates and closes the solutions of the running shell through its project manager
  /// (the add-in's over Visual Studio, TestShell's over .sln files on disk). A solution opened here
  /// has its components told AfterSolutionOpened, and BeforeSolutionClosed before it is disposed.
  /// </summary>
  public class SolutionManager
  {
    private static readonly SolutionManager ourInstance = new SolutionManager();

    private SolutionManager()
    {
    }

    public static SolutionManager Instance
    {
      get { return ourInstance; }
    }

    private static IProjectManager ProjectManager
    {
      get { return Shell.Shell.Instance.ProjectManager; }
    }

    public ISolution CurrentSolution
    {
      get { return ProjectManager.GetCurrentSolution(); }
    }

    public ISolution[] GetSolutions()
    {
      return ProjectManager.GetSolutions();
    }

    /// <summary>
    /// Reads the solution from its .sln; the loading runs as a task of the executor.
    /// </summary>
    public ISolution OpenSolution(FileSystemPath solutionFilePath, ITaskExecutor executor)
    {
      return (ISolution) executor.ExecuteTaskNonCancelable(new OpenSolutionTask(solutionFilePath.FullPath).Run,
                                                           "Loading solution " + solutionFilePath.Name);
    }

    /// <summary>
    /// A new, empty solution, opened. Visual Studio opens the solution it creates itself; the
    /// engine's own host opens it here.
    /// </summary>
    public ISolution CreateSolution(FileSystemPath solutionFilePath)
    {
      ISolution solution = ProjectManager.CreateSolution(solutionFilePath.FullPath);
      TestSolution testSolution = solution as TestSolution;
      if (testSolution != null)
        testSolution.OpenSolution();
      return solution;
    }

    public bool CloseSolution(ISolution solution)
    {
      ProjectManager.CloseSolution(solution);
      return true;
    }

    private class OpenSolutionTask
    {
      private readonly string myPath;

      public OpenSolutionTask(string path)
      {
        myPath = path;
      }

      public object Run(IProgressIndicator progress)
      {
        return ProjectManager.OpenSolution(myPath);
      }
    }
  }

  /// <summary>
  /// Makes solutions that are not opened: their components are made and initialized, but are not
  /// told AfterSolutionOpened or BeforeSolutionClosed. Disposing the solution releases them.
  /// </summary>
  public class ProjectFactory
  {
    private static readonly ProjectFactory ourInstance = new ProjectFactory();

    private ProjectFactory()
    {
    }

    public static ProjectFactory Instance
    {
      get { return ourInstance; }
    }

    public ISolution CreateSolution(FileSystemPath solutionFilePath)
    {
      return new TestSolution(solutionFilePath.FullPath);
    }
  }
}
