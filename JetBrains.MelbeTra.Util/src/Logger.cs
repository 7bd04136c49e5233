/*
 * Process-wide static logger. The log file is opened lazily on first write; its name comes from
 * LogFileName, else from the MELBETRA_LOG variable, else from a temporary name. Every message is
 * sent to the registered listeners and also written to the file with a timestamp and thread id,
 * indented by IndentLevel and by any open profiling events. Exceptions and failed asserts are
 * logged as well, and when no listener is registered they are rethrown wrapped in
 * InternalErrorException. LogCookie brackets a block with "+" and "-" lines and one level of
 * indent.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Logs "+comment" and indents on construction, then unindents and logs "-comment" on Dispose;
  /// used in a using block, this restores the indent even when an exception leaves the block.
  /// </summary>
  public struct LogCookie: IDisposable {
    String myComment;

    public LogCookie( string comment ) {
      myComment = comment;
      Logger.LogMessage( LoggingLevel.NORMAL, "+" + comment );
      Logger.IndentLevel++;
    }

    public void Dispose() {
      Logger.IndentLevel--;
      Logger.LogMessage( LoggingLevel.NORMAL, "-" + myComment );
    }
  }

  public class Logger
  {
     /// <summary>
     /// Start time of a BeginEvent; it stays on ourLoggedEvents until EndEvent.
     /// </summary>
     private struct LogEvent
     {
        private string myComment;
        private DateTime myStartTime;

        public LogEvent(string comment)
        {
           myComment = comment;
           myStartTime = DateTime.Now;
        }

        public string Comment
        {
           get { return myComment; }
        }

        public DateTime StartTime
        {
           get { return myStartTime; }
        }
     }

    private static ArrayList ourLogListeners = new ArrayList();

    private static StreamWriter ourLogWriter = null;

    private static LoggingLevel ourLoggingLevel;

    private static Stack ourLoggedEvents = new Stack();

    private static int ourIndentLevel = 0;

    private static string LOG_FILENAME_ENV_VARIABLE = "MELBETRA_LOG";

    static string ourLogFileName;

    public static int IndentLevel
    {
      get { return ourIndentLevel; }
      set { ourIndentLevel = value; }
    }

    public static void Assert(bool condition)
    {
        if (!condition)
        {
            Assert(condition, "An internal error has occurred");
        }
    }

    /// <devdoc>No space is allowed between 'Assert' and the following '('</devdoc> 
    public static void Assert(bool condition, string messageFormat, params object[] args)
    {
       if (!condition)
       {
          try
          {
              string s = FormatString(messageFormat, args);
              throw new InternalErrorException(s);
          } catch (Exception e)
          {
             LogException(e);
          }
        }
    }

    public static void Flush()
    {
        if (ourLogWriter != null)
            ourLogWriter.Flush();
    }

    public static string LogFileName
    {
        get { return ourLogFileName; }
        // Only allowed before Init has opened the writer.
        set
        {
            if (ourLogWriter != null)
            {
                throw new InvalidOperationException("Logger has already been initialized, can't change log file name");
            }
            ourLogFileName = value;
        }
    }

    public static void AppendListener(ILogEventListener listener)
    {
        ourLogListeners.Add(listener);
    }

    public static void RemoveListener(ILogEventListener listener)
    {
        ourLogListeners.Remove(listener);
    }

    private static String GetCurrentPad()
    {
        // Two spaces per level, e.g. one open event plus IndentLevel 1 gives four spaces.
        return new String(' ', 2 * (ourLoggedEvents.Count + ourIndentLevel));
    }

    /// <summary>
    /// Synchronized so that lines from different threads are not mixed; each line is flushed so
    /// that the file is current.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private static void Log(object s)
    {
      try
      {
        GetLogWriter().WriteLine( GetCurrentPad() + s );
        GetLogWriter().Flush();
      }
      catch(ObjectDisposedException)
      {
        // can happen if other processes are being terminated, or if file write error
      }
    }

    /// <summary>
    /// On a malformed format this returns the format followed by each argument in quotes, e.g. "{0"
    /// with 5 gives "{0 params: '5'".
    /// </summary>
    public static string FormatString(string format, params object[] args)
    {
       try
       {
          return string.Format(format, args);
       }
       catch (FormatException)
       {
          // the app error - format is incomplete
          StringBuilder sb = new StringBuilder();
          sb.Append(format);
          sb.Append(" params:");
          foreach (object arg in args)
             sb.Append(" '" + arg + "'");
          return sb.ToString();
       }
    }

    /// <devdoc>No space is allowed between 'Log' and the following '('</devdoc> 
    private static void Log(string s, params object[] os)
    {
      Log((object) FormatString(s, os));
    }

    public static TextWriter GetLogWriter()
    {
      Init();
      return ourLogWriter;    
    }
      
    /// <summary>
    /// A variable value starting with "pid:" names a base path that gets ".pid&lt;id&gt;.log"
    /// appended. GetTempFileName creates a file, so it is deleted and the name is suffixed with
    /// ".MelbeTra.&lt;pid&gt;". If the file cannot be opened, StreamWriter.Null is used and log
    /// lines are discarded.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void Init()
    {
        if (ourLogWriter != null) {
          return;
        }
        // log file initialization - file name: environment variable, "MELBETRA_LOG" or temporary
        string logFileName = LogFileName;
        if (logFileName == null) {
            logFileName = System.Environment.GetEnvironmentVariable (LOG_FILENAME_ENV_VARIABLE);
            if (logFileName != null && logFileName.StartsWith("pid:")) {
                  logFileName = String.Format("{0}.pid{1}.log", logFileName.Substring("pid:".Length), System.Diagnostics.Process.GetCurrentProcess().Id);
            }
        }
        if (logFileName == null) {
            logFileName = Path.GetTempFileName();
            try {
                File.Delete(logFileName);
            } catch {}
            string melbetra_dot = ".MelbeTra.";
            logFileName = logFileName + melbetra_dot + System.Diagnostics.Process.GetCurrentProcess().Id;           
        }
        ourLogFileName = logFileName;

        try {
          // Opened for append with ReadWrite sharing, so GetLogContents and other readers can read
          // it while it is open.
          Stream output = File.Open(logFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
          ourLogWriter = new StreamWriter(output);
        }
        catch (Exception ex) {
          System.Diagnostics.Debug.WriteLine("Cannot create log file '" + logFileName + "', error:" + ex.Message);
          ourLogWriter = StreamWriter.Null;
        }
    }

    public static string LogFile {
        get {
            return ourLogFileName;
        }
    }

    public static string GetLogContents()
    {
        // Reads the file through a separate read-only stream, so the log stays open for writing.
        Flush();
        using (StreamReader sr = new StreamReader(File.Open(ourLogFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
           return sr.ReadToEnd();
    }

    /// <summary>
    /// Deletes the log file whatever the source of its name. The name is kept, so a later write
    /// runs Init again and opens the same name afresh.
    /// </summary>
    public static void Terminate()
    {
        if (ourLogWriter != null)
        {
            ourLogWriter.Close();
            ourLogWriter = null;
        }

        if (LogFileName != null && LogFileName != string.Empty)
        {
            try {
              File.Delete(LogFileName);
            }
            catch {}
        }
    }

    /// <summary>
    /// Write-only threshold: a message whose level is greater than this is dropped. Until it is
    /// set, the enum's zero value applies.
    /// </summary>
    public static LoggingLevel LoggingLevel
    {
      set
      {
        ourLoggingLevel = value;
      }
    }

    public static void LogMessage(LoggingLevel level, string message)
    {
      if (level > ourLoggingLevel)
        return;

      foreach(ILogEventListener listener in ourLogListeners)
      {
          listener.OnMessage(message);
      }

      DateTime now = DateTime.Now;
      // Listeners get the bare message; the file gets a line such as "14:03:07.045: Thread:7:
      // text".
      Log( string.Format( "{0:T}.{3:000}: Thread:{1}: {2}", now, Thread.CurrentThread.ManagedThreadId, message, now.Millisecond ) );
    }

    public static void LogMessage(LoggingLevel level, string format, params object[] args)
    {
      // Uses string.Format directly, so a malformed format throws FormatException to the caller.
      LogMessage(level, string.Format(format, args));
    }

    public static void LogMessage(string message)
    {
      LogMessage(LoggingLevel.NORMAL, message);
    }

    public static void LogMessage(string format, params object[] args)
    {
      LogMessage(LoggingLevel.NORMAL, format, args);
    }

    /// <summary>
    /// Writes the exception and its chain of inner exceptions to the file only; listeners are not
    /// notified and nothing is thrown.
    /// </summary>
    public static void LogExceptionSilently(Exception e)
    {
        Log (e);
        Log ("");
        if (e.InnerException != null) {
            Log ("Inner Exception:");
            LogExceptionSilently (e.InnerException);
        }
    }

    public static void LogExceptionEx(Exception e, string comment, bool includeOuterFrames) {
      Exception e1;
      // Wrapping adds an InternalErrorException whose captured stack is the logging call site,
      // with the original as its inner exception.
      if (includeOuterFrames)
        e1 = new InternalErrorException (e.Message + "\r\n" + comment, e);
      else
        e1 = e;
      LogExceptionInternal(e1);
    }

    public static void LogException(Exception e)
    {
       LogExceptionEx(e, "An exception has occurred", true);
    }

    public static void LogException(string comment, Exception e)
    {
       LogExceptionEx(e, comment, true);
    }

    private static void LogExceptionInternal(Exception e)
    {
        // Thread aborts are not logged.
        if (e is ThreadAbortException) return;

        LogExceptionSilently (e);

        if (ourLogListeners.Count > 0) {
            foreach(ILogEventListener listener in ourLogListeners) {
                listener.OnException (e);
            }
        } else {
            // With no listener registered, the logged exception is rethrown wrapped, so callers of
            // LogException, LogError and Assert see it.
            throw new InternalErrorException ("Exception logged", e);
        }
    }

    public static void LogError(string message)
    {
        // Listeners receive OnError here and then OnException through LogException.
        foreach( ILogEventListener listener in ourLogListeners )
        {
            listener.OnError( message );
        }

        LogException( message, new InternalErrorException( message ) );
    }

    public static void LogError(string format, params object[] args)
    {
        LogError(string.Format(format, args));
    }

    /// <summary>
    /// Removed at compile time unless the caller defines PROFILE; each open event adds one indent
    /// level.
    /// </summary>
    [Conditional("PROFILE")]
    public static void BeginEvent(string comment)
    {
      Log(comment);
      ourLoggedEvents.Push(new LogEvent(comment));
    }

    [Conditional("PROFILE")]
    public static void EndEvent()
    {
      // Must pair with BeginEvent, since Stack.Pop throws InvalidOperationException on an empty
      // stack.
      LogEvent loggedEvent = (LogEvent) ourLoggedEvents.Pop();
      Log("Elapsed time:" + (DateTime.Now - loggedEvent.StartTime).Milliseconds.ToString());
    }
  }
}
