/*
 * Command processor for tests that holds no command state. It reports Command.Empty as the current
 * command and never reports a command, undo or redo in progress. BeginCommand and EndCommand do
 * nothing.
 */
#region Using directives

using System;

#endregion

namespace JetBrains.MelbeTra.Shell.Test
{
  public class TestCommandProcessor : CommandProcessor
  {
    public override event BeforeCommandFinishedHandler BeforeCommandFinished;
    public override event BeforeCommandStartedHandler BeforeCommandStarted;

    public override Command CurrentCommand
    {
      get { return Command.Empty; }
    }

    public override void BeginCommand( string commandName)
    {}

    public override void EndCommand()
    {}

    /// <summary>
    /// Runs the action at once on the caller's thread, since no command is ever open for it to wait
    /// for.
    /// </summary>
    public override void ExecuteBeforeCurrentCommandFinished( Action action )
    {
      action();
    }

    public override void ExecuteCommand( string commandName, Action action )
    {
      action();
    }

    public override bool IsExecutingCommand
    {
      get { return false; }
    }

    public override bool IsUndoInProgress
    {
      get { return false; }
    }

    public override bool IsRedoInProgress
    {
      get { return false; }
    }
  }
}
