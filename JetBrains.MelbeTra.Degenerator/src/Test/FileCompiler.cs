/*
 * Compiles C# files into a throwaway library with the .NET 1.1 csc.exe under the WINDIR folder and
 * returns the compiler's exit code. Two threads read the compiler's error and output streams into
 * one shared string while the calling thread waits for the process to exit. On failure that text
 * is written to a log named after the first file; on success that log is deleted.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Diagnostics;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  internal class FileCompiler
  {
    private const string CSC_11 = @"{0}\Microsoft.NET\Framework\v1.1.4322\csc.exe";
    private const string Csc_11_ARGS = " /target:library /out:{1} {0}";

    /// <summary>
    /// Written by the calling thread and polled by both reader threads, hence volatile.
    /// </summary>
    private volatile bool isRunning;
    private string myErrorsText = string.Empty;

    public string ErrorsText
    {
      get { return myErrorsText; }
    }

    public int CompileFiles(string path, params string[] csfiles)
    {
      path = Path.GetFullPath(path);
      StringBuilder sb = new StringBuilder();
      foreach (string file in csfiles)
      {
        sb.Append(' ');
        sb.Append(file);
        sb.Append(' ');
      }
      string cscPath = string.Format(CSC_11, Environment.GetEnvironmentVariable("WINDIR"));

      // A fresh GUID name keeps runs from colliding; the DLL is deleted after the run either way.
      string target = Path.Combine(path, Guid.NewGuid().ToString() + ".dll");
      // csfiles[0] requires at least one file name.
      string logFile = Path.Combine(path, csfiles[0] + ".log");
      string args = string.Format(Csc_11_ARGS, sb.ToString(), target);

      ProcessStartInfo pi = new ProcessStartInfo(cscPath, args);
      pi.WorkingDirectory = path;
      pi.CreateNoWindow = true;
      pi.UseShellExecute = false;
      pi.RedirectStandardError = true;
      pi.RedirectStandardOutput = true;

      this.isRunning = true;

      string logText = string.Empty;

      Process proc = Process.Start(pi);
      // Both delegates capture logText, so lines from either stream land in the same string in
      // arrival order.
      Thread t1 = new Thread(delegate() { ReadStream(ref logText, proc.StandardError); });
      Thread t2 = new Thread(delegate() { ReadStream(ref logText, proc.StandardOutput); });
      t1.Start(); t2.Start();

      proc.WaitForExit();
      // The reader threads are joined after the flag drops, so logText is complete before it is
      // logged and stored.
      this.isRunning = false; t1.Join(); t2.Join();

      File.Delete(target);

      if (proc.ExitCode != 0)
      {
        using (TextWriter sw = File.CreateText(logFile))
        {
          sw.WriteLine(logText);
        }
      }
      else
      {
        File.Delete(logFile);
      }

      myErrorsText = logText;
      return proc.ExitCode;
    }

    private void ReadStream(ref string str, StreamReader reader)
    {
      while (this.isRunning)
      {
        string line = string.Empty;
        // The inner loop drains lines until ReadLine returns null at end of stream; the outer loop
        // repeats this while isRunning stays set.
        while (line != null)
        {
          line = reader.ReadLine();
          if (line != null)
          {
            // The lock serializes the two threads' appends to the shared string.
            lock (this)
            {
              str += (line + "\n");
            }
          }
        }
      }
    }
  }
}
