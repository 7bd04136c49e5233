/*
 * Pumps a started process's standard output and error on two reader threads and sends each line to
 * a NAnt message display. It then reports the exit code to NantBuildLauncher.BuildFinished. Run
 * does all its work inside the private constructor, which starts the error reader, the output
 * reader and a waiter thread. The constructor then blocks on the waiter, which joins both readers
 * before the exit code is read. The caller of Run is held until the process has exited and both
 * streams are drained. The process must have been started with both streams redirected, since both
 * are read.
 */
using System.Diagnostics;
using System.Threading;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
  public class BuildListener
  {
    private delegate void OutputMessageCallback(string message);
		private delegate void ProcessExitedCallback(int exitCode);

    private Process process;
		private bool async;

		/// <summary>
		/// Blocks the calling thread until the build finishes; the listener instance is not kept.
		/// </summary>
		public static void Run(Process process, bool async)
    {
      new BuildListener(process, async);
    }

		private BuildListener(Process process, bool async)
    {
			this.process = process;
			this.async = async;

      ProcessOutputReader outputReader = new ProcessOutputReader(process, process.StandardOutput, DisplayNantMessage);
      Thread outputThread = new Thread(new ThreadStart(outputReader.Run));

      ProcessOutputReader errorReader = new ProcessOutputReader(process, process.StandardError, DisplayNantMessage);
      Thread errorThread = new Thread(new ThreadStart(errorReader.Run));

      // The waiter joins both readers, so ExitCode is read only after all output has been
      // delivered.
      TwoThreadWaiter waiter = new TwoThreadWaiter(process, outputThread, errorThread);
      Thread waiterThread = new Thread(new ThreadStart(waiter.Run));

      errorThread.Start();
      outputThread.Start();
      waiterThread.Start();

      // Joining here makes the constructor synchronous, so BuildFinished runs on the thread that
      // called Run.
      waiterThread.Join();

			NantBuildLauncher.BuildFinished(waiter.ExitCode);
    }

		private void DisplayNantMessage(string message)
    {
			// The async flag picks the sink: DisplayNantMessage when true, DisplayBuildMessage
			// otherwise.
			if (async)
			{
				NantBuildManager.DisplayNantMessage(message);
			}
			else
			{
				NantBuildManager.DisplayBuildMessage(message);
			}
		}

    private class ProcessOutputReader
    {
      private Process myProcess;
      private System.IO.StreamReader myReader;
      private OutputMessageCallback myOutputMessageCallback;

      public ProcessOutputReader(Process process, System.IO.StreamReader reader, OutputMessageCallback outputMessageCallback)
      {
        myProcess = process;
        myReader = reader;
        myOutputMessageCallback = outputMessageCallback;
      }

      /// <summary>
      /// Reads line by line while the process is alive and swallows an IOException from ReadLine so
      /// the loop keeps polling. After exit, ReadToEnd collects whatever is still buffered and
      /// delivers it as one message.
      /// </summary>
      public void Run()
      {
        while (!myProcess.HasExited)
        {
          string st = "";
          try
          {
            st = myReader.ReadLine();
            myOutputMessageCallback(st);
          }
          catch (System.IO.IOException)
          {
            // message reader was closed since no more output - 
            // we could have aborted it too
          }
        }
        // print everything else - since we can't know when it is finished - blocks
        string end = myReader.ReadToEnd();
        myOutputMessageCallback(end);
      }
    }

    private class TwoThreadWaiter
    {
      private Process myProcess;
      private Thread myFirstThreadToWait;
      private Thread mySecondThreadToWait;

      public TwoThreadWaiter(Process process, Thread t1, Thread t2)
      {
        myProcess = process;
        myFirstThreadToWait = t1;
        mySecondThreadToWait = t2;
      }

      public void Run()
      {
        myFirstThreadToWait.Join();
        mySecondThreadToWait.Join();

        // Both readers leave their loops only once HasExited is true, so this is expected to hold.
        Logger.Assert(myProcess.HasExited);
      }

      public int ExitCode
      {
        get { return myProcess.ExitCode; }
      }
    }
  }
}
