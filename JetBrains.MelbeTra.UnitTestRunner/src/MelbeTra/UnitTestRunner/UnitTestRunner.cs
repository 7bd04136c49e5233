using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.UnitTestSupport.PluginInterface;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.UnitTestRunner
{
  /// <summary>
  /// The unit test runner of a solution: runs (or debugs) the tests of projects, or one test class or
  /// method of a project. The projects' built assemblies go to NUnit's console runner (nunit3-console.exe of
  /// the package NUnit.ConsoleRunner, beside this assembly in nunit3-console/, run with mono), whose results,
  /// read from the XML it writes, the tool window UnitTestRunner shows.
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
      Run(new IProject[] {project}, Filter(qualifiedName, nodeType), false);
    }

    public void Run(IProject[] projects)
    {
      Run(projects, null, false);
    }

    public void Debug(IProject project, string qualifiedName, UnitTestNode.Type nodeType)
    {
      Run(new IProject[] {project}, Filter(qualifiedName, nodeType), true);
    }

    public void Debug(IProject[] projects)
    {
      Run(projects, null, true);
    }

    /// <summary>
    /// In NUnit's test selection language: a class by its full name, a method by its class's and its own.
    /// </summary>
    private static string Filter(string qualifiedName, UnitTestNode.Type nodeType)
    {
      return (nodeType == UnitTestNode.Type.UnitTestClass ? "class == " : "test == ") + qualifiedName;
    }

    /// <summary>
    /// The built assemblies of the projects go to one run of the console runner, with the filter where one is
    /// given; a project whose assembly is not there is named in the window as not built. The tests run in the
    /// runner's own process (--inprocess), which, debugging, is handed to the host's debugger. A message is
    /// shown on one line.
    /// </summary>
    private void Run(IProject[] projects, string filter, bool debug)
    {
      StringBuilder arguments = new StringBuilder();
      StringBuilder summary = new StringBuilder();
      foreach (IProject project in projects)
      {
        IAssemblyReference output = project.CurrentOutputAssembly;
        if (output == null || !File.Exists(output.Location))
          summary.Append("The project " + project.Name + " is not built. ");
        else
          arguments.Append("\"" + output.Location + "\" ");
      }
      List<string[]> tests = new List<string[]>();
      if (arguments.Length > 0)
      {
        string resultFile = Path.GetTempFileName();
        arguments.Append("--inprocess --noheader \"--result=" + resultFile + "\"");
        if (filter != null)
          arguments.Append(" --where \"" + filter + "\"");
        RunConsole(arguments.ToString(), debug);
        XmlDocument results = new XmlDocument();
        results.Load(resultFile);
        File.Delete(resultFile);

        int passed = 0, failed = 0, ignored = 0;
        foreach (XmlElement testCase in results.GetElementsByTagName("test-case"))
        {
          string result = testCase.GetAttribute("result");
          if (result == "Passed")
            passed++;
          else if (result == "Failed")
            failed++;
          else if (testCase.GetAttribute("label") == "Ignored")
          {
            result = "Ignored";
            ignored++;
          }
          XmlNode message = testCase.SelectSingleNode("failure/message | reason/message");
          tests.Add(new string[] {testCase.GetAttribute("fullname"), result.ToLower(), message == null ? "" : Regex.Replace(message.InnerText.Trim(), "\\s+", " ")});
        }
        summary.Append("Tests: " + tests.Count + ", passed: " + passed + ", failed: " + failed + ", ignored: " + ignored);
      }
      ShowRun(tests, summary.ToString().Trim());
    }

    /// <summary>
    /// The console runner beside this assembly, run with mono; what it prints is read and dropped (the results
    /// are in its XML).
    /// </summary>
    private static void RunConsole(string arguments, bool debug)
    {
      string console = Path.Combine(Path.GetDirectoryName(typeof (UnitTestRunner).Assembly.Location), Path.Combine("nunit3-console", "nunit3-console.exe"));
      System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("mono", "\"" + console + "\" " + arguments);
      startInfo.UseShellExecute = false;
      startInfo.RedirectStandardOutput = true;
      startInfo.CreateNoWindow = true;
      using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
      {
        if (debug)
          AttachDebugger(process.Id);
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
      }
    }

    /// <summary>
    /// As the host's automation model attaches its debugger to a process: the process of that id among the
    /// debugger's local processes.
    /// </summary>
    private static void AttachDebugger(int processId)
    {
      foreach (EnvDTE.Process process in VSConnectivity.ApplicationObject.Debugger.LocalProcesses)
      {
        if (process.ProcessID == processId)
        {
          process.Attach();
          return;
        }
      }
    }

    /// <summary>
    /// The tool window, added at the bottom on the first run, shows the run and is activated.
    /// </summary>
    private static void ShowRun(List<string[]> tests, string summary)
    {
      WindowManager manager = WindowManager.Instance;
      if (manager.GetToolWindowFrame(UnitTestRunnerDescriptor.ID) == null)
      {
        ToolContent content = new ToolContent(UnitTestRunnerDescriptor.ID, true, null, new UnitTestRunnerControl());
        manager.AddTool(content, new OnSideLayout(ESide.BOTTOM, new SingleToolContentLayout(UnitTestRunnerDescriptor.ID), 1.0, Point.Empty, new Size(0, 200)));
      }
      IToolWindowFrame frame = manager.GetToolWindowFrame(UnitTestRunnerDescriptor.ID);
      ((UnitTestRunnerControl) frame.Content.Control).ShowRun(tests, summary);
      frame.Activate();
    }
  }
}
