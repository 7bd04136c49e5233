using System;
using System.Collections;
using EnvDTE;

namespace JetBrains.MelbeTra.Shell.VS
{
  /// <summary>
  /// The command processor inside Visual Studio. Commands nest: only the outermost Begin/End pair
  /// raises BeforeCommandStarted and BeforeCommandFinished and runs the actions queued for the end
  /// of the command. The host's own editor commands (typing, undo, redo) are opened by VSEditor and
  /// VSDocument through BeginVsCommand, BeginVsUndo and BeginVsRedo. The first document change made
  /// inside a named command opens the host's undo context under the command's name, so the host
  /// undoes the whole command as one step; the outermost EndCommand closes it.
  /// </summary>
  public class VSCommandProcessor : CommandProcessor
  {
    private const string VS_COMMAND_NAME = "VS Command";

    public override event BeforeCommandStartedHandler BeforeCommandStarted;
    public override event BeforeCommandFinishedHandler BeforeCommandFinished;

    private int myDepth = 0;
    private Command myCurrentCommand = Command.Empty;
    private bool myIsUndoInProgress = false;
    private bool myIsRedoInProgress = false;
    private bool myIsVsCommand = false;
    private bool myUndoContextOpened = false;
    private ArrayList myActionsBeforeFinish = new ArrayList();

    public static VSCommandProcessor GetVsInstance()
    {
      return (VSCommandProcessor) Instance;
    }

    public override Command CurrentCommand
    {
      get { return myCurrentCommand; }
    }

    public override bool IsExecutingCommand
    {
      get { return myDepth > 0; }
    }

    public override bool IsUndoInProgress
    {
      get { return myIsUndoInProgress; }
    }

    public override bool IsRedoInProgress
    {
      get { return myIsRedoInProgress; }
    }

    public override void BeginCommand(string commandName)
    {
      myDepth++;
      if (myDepth > 1)
        return;
      myCurrentCommand = new Command(commandName);
      if (BeforeCommandStarted != null)
        BeforeCommandStarted();
    }

    public override void EndCommand()
    {
      if (myDepth == 0)
        return;
      if (myDepth == 1)
      {
        try
        {
          // Actions queued while the command ran may queue more actions.
          for (int i = 0; i < myActionsBeforeFinish.Count; i++)
            ((Action) myActionsBeforeFinish[i])();
          if (BeforeCommandFinished != null)
            BeforeCommandFinished();
        }
        finally
        {
          myActionsBeforeFinish.Clear();
          CloseUndoContext();
          myCurrentCommand = Command.Empty;
          myIsUndoInProgress = false;
          myIsRedoInProgress = false;
          myIsVsCommand = false;
          myDepth = 0;
        }
        return;
      }
      myDepth--;
    }

    public override void ExecuteCommand(string commandName, Action action)
    {
      BeginCommand(commandName);
      try
      {
        action();
      }
      finally
      {
        EndCommand();
      }
    }

    /// <summary>
    /// Outside a command the action runs at once.
    /// </summary>
    public override void ExecuteBeforeCurrentCommandFinished(Action action)
    {
      if (myDepth == 0)
        action();
      else
        myActionsBeforeFinish.Add(action);
    }

    /// <summary>
    /// Opens a command for an editor command of the host (typing, caret moves, outside edits).
    /// </summary>
    public void BeginVsCommand()
    {
      BeginCommand(VS_COMMAND_NAME);
      if (myDepth == 1)
        myIsVsCommand = true;
    }

    public void BeginVsUndo()
    {
      BeginVsCommand();
      myIsUndoInProgress = true;
    }

    public void BeginVsRedo()
    {
      BeginVsCommand();
      myIsRedoInProgress = true;
    }

    /// <summary>
    /// Called before the add-in writes a document itself.
    /// </summary>
    public void NotifyBeforeDocumentChange()
    {
      if (myDepth == 0 || myIsVsCommand || myUndoContextOpened)
        return;
      _DTE dte = VSConnectivity.ApplicationObject;
      if (dte == null || dte.UndoContext.IsOpen)
        return;
      dte.UndoContext.Open(myCurrentCommand.Name, false);
      myUndoContextOpened = true;
    }

    private void CloseUndoContext()
    {
      if (!myUndoContextOpened)
        return;
      myUndoContextOpened = false;
      _DTE dte = VSConnectivity.ApplicationObject;
      if (dte != null && dte.UndoContext.IsOpen)
        dte.UndoContext.Close();
    }
  }
}
