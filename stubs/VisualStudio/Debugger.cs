// Stand-in for Visual Studio's debugger as its automation model gives it (EnvDTE.Debugger, Processes,
// Process): the processes running on the machine, to which an add-in attaches the debugger. This host has
// no debugger: it takes the attach, says so in its output, and the process runs on as it was.
using System;
using System.Collections;

namespace VisualStudio
{
  public partial class Dte
  {
    private readonly Debugger myDebugger = new Debugger();

    public EnvDTE.Debugger Debugger { get { return myDebugger; } }
  }

  public partial class Debugger : EnvDTE.Debugger
  {
    /// <summary>
    /// The processes running now.
    /// </summary>
    public EnvDTE.Processes LocalProcesses
    {
      get { return new Processes(System.Diagnostics.Process.GetProcesses()); }
    }
  }

  public partial class Processes : EnvDTE.Processes
  {
    private readonly ArrayList myProcesses = new ArrayList();

    public Processes(System.Diagnostics.Process[] processes)
    {
      foreach (System.Diagnostics.Process process in processes)
        myProcesses.Add(new Process(process.Id));
    }

    public int Count { get { return myProcesses.Count; } }

    public IEnumerator GetEnumerator()
    {
      return myProcesses.GetEnumerator();
    }
  }

  public partial class Process : EnvDTE.Process
  {
    private readonly int myId;

    public Process(int id)
    {
      myId = id;
    }

    public int ProcessID { get { return myId; } }

    public void Attach()
    {
      Console.WriteLine("host: Debugger.Attach to process {0}: this host has no debugger, the process runs on without one", myId);
    }
  }
}
