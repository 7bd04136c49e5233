/*
 * Starts an external program with no window and with its standard output and error redirected,
 * then reads each stream on its own thread, gathering the text and raising a per-line event. Run
 * blocks until the program exits, until an optional time limit kills it, or until it is killed
 * after Abort sets a flag that the wait loop polls. When the wait ends, a stopped flag lets both
 * reader threads finish draining, and Run joins them before raising Exited, so the collected text
 * is complete by then. The flags shared between threads are read and written under a lock on the
 * instance.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;


namespace JetBrains.MelbeTra.Util
{
  public class ProcessRunner
  {
    #region Implementation

    public event OutputLineHandler OutputLine;
    public event OutputLineHandler ErrorLine;

    public delegate void ExitHandler(ProcessRunner process, int exitCode);
    public event ExitHandler Exited;

    public ProcessRunner(string procName, string procParam)
    {
      myProcName = procName;
      myProcParams = procParam;
    }

    public ProcessRunner(string procName, string procParams, string workingDirectory)
      :this(procName, procParams)
    {
      myWorkingDirectory = workingDirectory;
    }
    #endregion

    #region Data

    private Process myProcess;
    private bool myKilled = false;
    private bool myStopped = false;

    private string myProcName, myProcParams;
    private string myOutput = "", myErrror = "";
    private Thread myReadOutputThread, myReadErrorsThread;
    private string myWorkingDirectory = string.Empty;

    #endregion
    #region Interface

    /// <summary>
    /// Reads from the process created by Run, so it has a value only after Run has started it.
    /// </summary>
    public int ExitCode { get { return myProcess.ExitCode; } }
    public string Output { get { return myOutput; } }
    public string Error { get { return myErrror; } }

    public void Run()
    {
      Run(-1);
    }

    /// <summary>
    /// Returns false when the process was killed, either by the time limit or after Abort; a limit
    /// of zero or less means no limit.
    /// </summary>
    public bool Run(int maxMilliseconds)
    {
      ProcessStartInfo startInfo = new ProcessStartInfo(myProcName, myProcParams);

      startInfo.RedirectStandardOutput = true;
      startInfo.RedirectStandardError  = true;
      startInfo.UseShellExecute        = false;
      startInfo.CreateNoWindow         = true;
      
      if (myWorkingDirectory != string.Empty)
      {
        startInfo.WorkingDirectory = myWorkingDirectory;
      }

      myProcess = new Process();
      myProcess.StartInfo = startInfo;

      myProcess.Start();

      myReadOutputThread = new Thread(new ThreadStart(ReadOutput));
      myReadOutputThread.Start();

      myReadErrorsThread = new Thread(new ThreadStart(ReadErrors));
      myReadErrorsThread.Start();

      // With a limit of 5000 the wait runs once for 5000 ms, and a still-running program is
      // killed; with no limit the wait repeats in 1000 ms steps, so an Abort is acted on within
      // about a second.
      while (!myProcess.WaitForExit (maxMilliseconds > 0 ? maxMilliseconds : 1000))
      {
        lock(this)
        {
          if (myKilled || maxMilliseconds > 0 )
          {
            myKilled = true;
            myProcess.Kill();
            break;
          }
        }
      }
      lock (this)
        myStopped = true;

      myReadErrorsThread.Join();
      myReadOutputThread.Join();

      if (Exited != null)
        Exited(this, ExitCode);
      return !myKilled;
    }

    // reads lines from stream until stopped
    private void ReadStream (ref string str, StreamReader reader, OutputLineHandler handler)
    {
      bool stopped = false;
      while (true)
      {
        // The flag is sampled before the read, so a null line ends the loop only if the stop was
        // already set, which gives the stream one more read after the process has exited.
        lock (this)
          stopped = myStopped;

        string line = reader.ReadLine();
        if (line != null)
        {
          // Lines "a" and "b" accumulate as "a\nb\n".
          str = str + line + "\n";
          handler(line);
        } 
        else if (stopped)
          break;
      }
    }
    
    private void FireOutputLine(string line)
    {
      if (OutputLine != null)
        OutputLine(line);
    }
    private void FireErrorLine(string line)
    {
      if (ErrorLine != null)
        ErrorLine(line);
    }


    private void ReadErrors()
    {
      ReadStream (ref myErrror, myProcess.StandardError, new OutputLineHandler(FireErrorLine));
    }
    private void ReadOutput()
    {
      ReadStream (ref myOutput, myProcess.StandardOutput,  new OutputLineHandler(FireOutputLine));
    }

    public void Abort()
    {
      lock (this)
        myKilled = true;
    }
    #endregion
  }

}
