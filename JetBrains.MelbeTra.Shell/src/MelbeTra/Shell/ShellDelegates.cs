namespace JetBrains.MelbeTra.Shell
{
  public delegate void Action();
  public delegate void UndoEventHandler();
  public delegate void BeforeCommandStartedHandler();
  public delegate void BeforeCommandFinishedHandler();
  public delegate void BeforeAcquiringWriteLockEventHandler();
  public delegate void ChangedEventHandler(object sender, ChangeEventArgs changeEventArgs);
  public delegate bool CheckForInterrupt();  
  /// <summary>
  /// Gets the shell along with the exception, so one handler can serve more than one shell.
  /// </summary>
  public delegate void ExceptionHandlerFunction(UIApplicationShell shell, System.Exception e);
}
