using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UnitTestSupport.PluginInterface;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UnitTestRunner
{
  /// <summary>
  /// The unit test runner of a solution: runs (or debugs) the tests of projects, or one test class or
  /// method of a project. The engine that builds, loads and runs the tests is not in the first commit
  /// and is not written here: a run says so.
  /// </summary>
  public class UnitTestRunner
  {
    private static readonly Key ourKey = new Key("UnitTestRunner");

    public static UnitTestRunner GetInstance(ISolution solution)
    {
      UnitTestRunner runner = (UnitTestRunner) solution.GetData(ourKey);
      if (runner == null)
      {
        runner = new UnitTestRunner();
        solution.PutData(ourKey, runner);
      }
      return runner;
    }

    public void Run(IProject project, string qualifiedName, UnitTestNode.Type nodeType)
    {
      throw new NotSupportedException("No unit test engine: " + qualifiedName + " in " + project.Name + " is not run");
    }

    public void Run(IProject[] projects)
    {
      throw new NotSupportedException("No unit test engine: the tests of " + projects.Length + " project(s) are not run");
    }

    public void Debug(IProject project, string qualifiedName, UnitTestNode.Type nodeType)
    {
      throw new NotSupportedException("No unit test engine: " + qualifiedName + " in " + project.Name + " is not debugged");
    }

    public void Debug(IProject[] projects)
    {
      throw new NotSupportedException("No unit test engine: the tests of " + projects.Length + " project(s) are not debugged");
    }
  }
}
