// Stand-in for the Visual Studio program: it does the host's part for one add-in and no more. It
// makes the automation root, loads the add-in (the class that carries the add-in's ProgID, from
// the add-in's assembly), connects it, tells it the start is complete, opens a solution, asks the
// add-in for the state of one of its commands and runs it, then closes. Nobody sits at this host:
// a modal window the add-in opens (a dialog, a message box) is logged and answered Cancel.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;

namespace VisualStudio
{
  /// <summary>
  /// Main reads two switches and then the solution and an optional command, printing the usage and
  /// returning 2 for a missing solution or extra arguments; it returns 1 when no class carries the
  /// ProgID or the command is missing, disabled or unhandled, and 0 otherwise.
  /// </summary>
  public class Host
  {
    private const string USAGE = "Usage: VisualStudio.exe [/addin:<assembly>] [/progid:<ProgID>] <solution.sln> [<command>]";

    public static int Main(string[] args)
    {
      string addInPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JetBrains.MelbeTra.dll");
      string progId = "MelbeTra";
      string solutionPath = null;
      string commandName = null;
      foreach (string arg in args)
      {
        if (arg.StartsWith("/addin:"))
          addInPath = arg.Substring("/addin:".Length);
        else if (arg.StartsWith("/progid:"))
          progId = arg.Substring("/progid:".Length);
        else if (solutionPath == null)
          solutionPath = arg;
        else if (commandName == null)
          commandName = arg;
        else
        {
          Console.WriteLine(USAGE);
          return 2;
        }
      }
      if (solutionPath == null)
      {
        Console.WriteLine(USAGE);
        return 2;
      }

      Timer user = new Timer();
      user.Interval = 500;
      user.Tick += new EventHandler(CancelModalWindows);
      user.Start();

      Dte dte = new Dte();
      Form mainForm = new Form();
      mainForm.Text = dte.Name;
      dte.MainForm = mainForm;
      mainForm.Size = new System.Drawing.Size(1000, 700);
      mainForm.Show();

      Type addInType = FindAddInType(addInPath, progId);
      if (addInType == null)
      {
        Console.WriteLine("host: no class with ProgID {0} in {1}", progId, addInPath);
        return 1;
      }
      AddIn addIn = new AddIn(dte, progId, addInType.FullName);
      addIn.Object = Activator.CreateInstance(addInType);
      Console.WriteLine("host: connecting add-in {0} ({1})", progId, addInType.FullName);
      addIn.Connect(Extensibility.ext_ConnectMode.ext_cm_Startup);
      Array custom = new object[0];
      ((Extensibility.IDTExtensibility2) addIn.Object).OnStartupComplete(ref custom);
      Console.WriteLine("host: start complete; {0} add-in commands", CountCommands(dte, progId));

      dte.Solution.Open(solutionPath);
      Console.WriteLine("host: opened solution {0}", dte.Solution.FullName);
      foreach (Project project in dte.Solution.Projects)
        Console.WriteLine("host:   project {0}: {1} items", project.Name, CountItems(project.ProjectItems));

      int result = 0;
      if (commandName != null)
        result = RunCommand(dte, commandName);

      dte.Solution.Close(false);
      ((Extensibility.IDTExtensibility2) addIn.Object).OnBeginShutdown(ref custom);
      dte.Quit();
      Console.WriteLine("host: closed");
      return result;
    }

    private static void CancelModalWindows(object sender, EventArgs e)
    {
      foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
        if (form.Modal)
        {
          Console.WriteLine("host: the user cancels the window '{0}' ({1})", form.Text, form.GetType().Name);
          form.DialogResult = DialogResult.Cancel;
        }
    }

    /// <summary>
    /// The command's state as the add-in reports it, then, if enabled, the command is run.
    /// </summary>
    private static int RunCommand(Dte dte, string commandName)
    {
      Command command;
      try
      {
        command = (Command) dte.Commands.Item(commandName, -1);
      }
      catch (ArgumentException)
      {
        Console.WriteLine("host: no command {0}", commandName);
        return 1;
      }
      vsCommandStatus status = command.QueryStatus();
      Console.WriteLine("host: QueryStatus {0}: {1}", commandName, Describe(status));
      if ((status & vsCommandStatus.vsCommandStatusEnabled) == 0)
        return 1;
      bool handled = command.Execute(null);
      Console.WriteLine("host: Exec {0}: handled={1}", commandName, handled);
      return handled ? 0 : 1;
    }

    private static string Describe(vsCommandStatus status)
    {
      string text = "";
      foreach (vsCommandStatus flag in Enum.GetValues(typeof (vsCommandStatus)))
        if (flag != 0 && (status & flag) == flag)
          text += (text.Length == 0 ? "" : ", ") + flag.ToString().Replace("vsCommandStatus", "");
      return text.Length == 0 ? "none" : text;
    }

    /// <summary>
    /// Real Visual Studio finds an add-in through its registration and creates it through COM,
    /// while this stub loads the assembly itself and takes the first exported type whose
    /// ProgIdAttribute equals the ProgID, or null if none does.
    /// </summary>
    public static Type FindAddInType(string assemblyPath, string progId)
    {
      Assembly assembly = Assembly.LoadFrom(assemblyPath);
      foreach (Type type in assembly.GetExportedTypes())
      {
        ProgIdAttribute attribute = (ProgIdAttribute) Attribute.GetCustomAttribute(type, typeof (ProgIdAttribute));
        if (attribute != null && attribute.Value == progId)
          return type;
      }
      return null;
    }

    private static int CountCommands(Dte dte, string progId)
    {
      int count = 0;
      foreach (Command command in dte.Commands)
        if (command.Name.StartsWith(progId + "."))
          count++;
      return count;
    }

    private static int CountItems(EnvDTE.ProjectItems items)
    {
      int count = 0;
      foreach (ProjectItem item in items)
        count += 1 + CountItems(item.ProjectItems);
      return count;
    }
  }
}
