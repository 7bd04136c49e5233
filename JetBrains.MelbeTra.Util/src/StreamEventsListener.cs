/*
 * Log listener that writes each message, exception and error to a StreamWriter with a "Message:",
 * "Exception:" or "Error:" prefix. Once any exception or error arrives, WereErrors becomes true
 * and stays true.
 */
using System;
using System.IO;


namespace JetBrains.MelbeTra.Util {
  public class StreamEventsListener: ILogEventListener {
    private StreamWriter myWriter;
    private bool myWereErrors = false;

    public StreamEventsListener( StreamWriter writer ) {
      myWriter = writer;
    }

    #region ILogEventListener Members

    public void OnMessage( string message ) {
      myWriter.WriteLine( "Message:" + message );
    }

    public void OnException( Exception e ) {
      myWriter.WriteLine( "Exception:" + e );
      myWereErrors = true;
    }

    public void OnError( string error ) {
      myWriter.WriteLine( "Error:" + error );
      myWereErrors = true;
    }

    #endregion

    public bool WereErrors {
      get {
        return myWereErrors;
      }
    }
  }
}
