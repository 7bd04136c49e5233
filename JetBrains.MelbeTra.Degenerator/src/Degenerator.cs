/*
 * Runs the degenerator from the command line. It creates the shell, then loads either a solution
 * file or a temporary solution built from comma-separated project files. It hands the solution to
 * FilesEnumerator, limited to one file name when /file is given. Last, it prints the timing and
 * the exception count and shuts the shell down. DegeneratorShell sets up the standalone shell from
 * this assembly and the ALL_ASSEMBLIES list, with the symbol cache made synchronous. The exit code
 * is 0 on success, -1 for missing arguments and -1000 when an exception escapes.
 */
using System;
using System.Reflection;
using System.IO;
using thread = System.Threading.Thread;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Degenerator.FileProcessor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator {
  class Program : ILogEventListener{
    private static readonly string SOLUTION_FILE_KEY = "solution";
    private static readonly string PROJECT_FILE_KEY = "project";
    public static bool DEBUG = false;

    [STAThread]
    public static int Main(string[] args) {
      try{
      DateTime startTime = DateTime.Now;
      DegeneratorShell shell = new DegeneratorShell(args);
      ICommandLine cmd = Shell.Shell.Instance.CommandLine;
      // Both keys are optional. A solution takes priority over projects, and with neither given
      // the usage text is printed.
      String solutionPath = cmd.GetKeyValue(SOLUTION_FILE_KEY, false);
      String projectPaths = cmd.GetKeyValue(PROJECT_FILE_KEY, false);
      String filename = cmd.GetKeyValue("file", false);
      // A null filename means no /file key was given, and every file is degenerated later on.
      if (filename != null) {
        Console.Out.WriteLine("Degenerating only " + filename);
      }
      ISolution solution;
      if (solutionPath != null) {
        Console.Out.WriteLine("Start loading solution...   {0}", startTime);
        FileSystemPath path = new FileSystemPath(solutionPath);
        // A relative solution path is resolved against the current directory.
        if (!path.IsAbsolute) {
         path = new FileSystemPath(Path.Combine(
                      Environment.CurrentDirectory, solutionPath));
        }
        solution = SolutionManager.Instance.OpenSolution(path,
                                          new SimpleTaskExecutor());
      } else if (projectPaths != null) {
        Console.Out.WriteLine("Start loading solution...");
        // Splitting only on commas keeps any spaces as part of the paths. For example, "a.csproj,
        // b.csproj" gives " b.csproj" as the second path.
        String[] paths = projectPaths.Split(new char[]{','});
        // The temporary solution is placed one directory above the first project's folder.
        solution = SolutionManager.Instance.CreateSolution(
             new FileSystemPath(paths[0]).Directory.Combine("../solution.sln.tmp"));
        Console.Out.WriteLine("In-memory Solution Created");
        Console.Out.WriteLine("Opening project files");
        foreach (String path in paths){
          // Each project is added one by one, and a null result is reported through Logger.Assert.
          IProject project = solution.AddProject(new FileSystemPath(path), new SimpleTaskExecutor());
          Logger.Assert(project != null, "Unable to load project");
        }
      } else {
        Console.Out.WriteLine("Jetbrains.MelbeTra.Degenerator.exe " +
            "[/solution=...] [/file=file.cs]");
        Console.Out.WriteLine("or");
        Console.Out.WriteLine("Jetbrains.MelbeTra.Degenerator.exe " +
            "[/project=<prj1>,...,<prjn>] [/file=file.cs]");
        Console.Out.WriteLine("In case of using [/project] option empty solution will be created");
        Console.Out.WriteLine("and projects will be added to it");
        Console.Out.WriteLine("[/file=file] asks to degenerate only one file");
        return -1;
      }

      DateTime solutionLoadedTime = DateTime.Now;
      // TotalMinutes is fractional, so a 90-second load prints as 1.5.
      double solutionLoadTime = 
        (solutionLoadedTime-startTime).TotalMinutes;
      
      Console.Out.WriteLine("Solution was opened during {0} min", 
        solutionLoadTime);
      
      FilesEnumerator fileEnumerator = new FilesEnumerator();
      FilesEnumerator.Filter filter = new FilesEnumerator.Filter(
        delegate(IProjectFile file) {
          return file.Name == filename;
        }
      );
      // A null filter processes every file; otherwise only files whose name matches /file.
      fileEnumerator.ProcessSolution(solution, filename == null? null : filter);

      DateTime time = DateTime.Now;
      // Measured from startTime, so the total includes the solution load time.
      double deltaTime = (time - startTime).TotalMinutes;

      // The load time was already printed above, so with DEBUG set it appears a second time.
      if (DEBUG)
        Console.Out.WriteLine("Solution load time {0} min", solutionLoadTime);

      Console.Out.WriteLine("It got {0} exceptions...", 
                            ExceptionLogger.Instance.ExceptionCount);
      Console.Out.WriteLine("Degenarator was started at {0} and was ended at {1}",
                            startTime, time);
      Console.Out.WriteLine("It tooks us {0} minutes", deltaTime);
      
      // Shutdown is reached only on the success path. The usage return and the catch block both
      // exit without it.
      Shell.Shell.Instance.Shutdown();
      } catch(Exception e) {
        Console.Out.WriteLine("Exception was: {0} \n {1}", e.Message, e.StackTrace);
        // Any escaping exception gives exit code -1000; bad arguments give -1.
        return -1000;
      }
      return 0;
    }
    /// <summary>
    /// The three listener methods each write one prefixed line to standard output.
    /// </summary>
    public void OnMessage(string message) {
      Console.Out.WriteLine("Message: {0}", message);
    }

    public void OnException(Exception e){
      Console.Out.WriteLine("Exception occoured: {0}\n{1}", e.Message,
                            e.StackTrace);
    }

    public void OnError(string error){
      Console.Out.WriteLine("Error: {0}", error);
    }
 }


/// <summary>
/// Standalone shell whose descriptor gets the executing assembly and the ALL_ASSEMBLIES name.
/// </summary>
internal class DegeneratorShell : StandaloneApplicationShell {
  public const string ALL_ASSEMBLIES = "JetBrains.MelbeTra.Degenerator.src.xml.assemblies.xml";

  public DegeneratorShell(string[] args) : base(
          args, new ApplicationDescriptor(Assembly.GetExecutingAssembly(),
                ALL_ASSEMBLIES)){
    // The symbol cache is set to synchronous so types can be looked up as soon as the solution is
    // open.
    PsiConfiguration.Instance.SymbolCacheSynchronous = true;
  }
  
  public override void InitializeComponents() {
    base.InitializeComponents();
  }

  public override System.Windows.Forms.IWin32Window MainWindow {
    // There is no main window, so null is returned.
    get { return null; }
  }

  public override string InstallPath {
    // Relative paths, so they resolve against the process's current directory.
    get { return "./bad/install"; }
  }

  public override string UserSettingsFolderPath {
    get { return ".bad/user"; }
  }
}
}
