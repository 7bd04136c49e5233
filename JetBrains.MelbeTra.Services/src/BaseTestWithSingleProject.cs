/*
 * Narrows the project fixture to one project named TestProjectName. DoTest() looks up that project
 * and passes it to DoTest(TestProject). By default that method forwards to DoTest(IProject), an
 * empty hook, so a fixture overrides whichever form it uses. The DoTestSolution overloads fill in
 * defaults, solution path "test" and no libraries, and resolve each file against the test data
 * folder.
 */
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;

public abstract class BaseTestWithSingleProject : BaseTestWithProject
{
  public const string ourTestProjectName = "TestProject";

  /// <summary>
  /// The older fixtures take the TestProject, the newer ones the IProject.
  /// </summary>
  protected virtual void DoTest(TestProject project)
  {
    DoTest((IProject) project);
  }

  protected virtual void DoTest(IProject project)
  {
  }

  protected virtual string TestProjectName
  {
    get
    {
      return ourTestProjectName;
    }
  }

  protected override void DoTest ()
  {
    TestProject project = (TestProject)Solution.GetProject(TestProjectName);
    DoTest(project);
  }

  /// <summary>
  /// The file of the test project with the file's name.
  /// </summary>
  public IProjectFile GetProjectFile(string fileName)
  {
    // Matched by file name only. The cast throws if the found item is not a project file.
    return (IProjectFile) Solution.GetProject(TestProjectName).GetSubItem(Path.GetFileName(fileName));
  }

  protected void DoTestOneFileSolution(string filePath)
  {
    DoTestSolution(new string[]{filePath});
  }

  protected void DoTestSolution(string[] fileSet)
  {
    DoTestSolution("test", fileSet);
  }

  protected void DoTestSolution(string solutionFilePath, params string[] fileSet)
  {
    DoTestSolution(solutionFilePath, fileSet, new string[0]);
  }

  protected void DoTestSolution(string solutionFilePath, string[] fileSet, string[] libraries)
  {
    
    string[] loadedFiles = new string[fileSet.Length];
    for(int i = 0; i < fileSet.Length; i ++)
    {
      loadedFiles[i] = fileSet[i];
      
      // With TestDataPath C:\data, LocalTestDataPath Foo and file a.cs, the file becomes
      // C:\data\Foo\a.cs. A rooted file path stays as given, and without a test data path every
      // name is kept unchanged.
      if (PathUtil.TestDataPath != null)
      {
        string fullPathPart = Path.Combine(PathUtil.TestDataPath, LocalTestDataPath);
        
        if (fullPathPart != null)
        {
          loadedFiles[i] = Path.Combine(fullPathPart, fileSet[i]);
        }
      }
    }
    
    TestProjectConfiguration testProjectConfiguration = new TestProjectConfiguration(TestProjectName, loadedFiles, libraries);
    DoTestSolution(new TestSolutionConfiguration(solutionFilePath, new TestProjectConfiguration[]{testProjectConfiguration}));
  }
}
