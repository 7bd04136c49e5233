/*
 * Declares the shell-wide command service. Callers run actions as named commands or bracket work
 * with BeginCommand and EndCommand, and can query the current command and undo/redo state.
 * Instance fetches the implementation registered with the shell's components. Init and Dispose do
 * nothing unless overridden.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;

  using JetBrains.MelbeTra.Component;

  [ShellComponentInterface( ProgramConfigurations.ALL )]
  public abstract class CommandProcessor : IComponent
  {
    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }

    public static CommandProcessor Instance
    {
      get
      {
        return (CommandProcessor) Shell.Instance.GetComponent( typeof( CommandProcessor ) );
      }
    }

    public abstract void ExecuteCommand( string commandName, Action action );
    public abstract void ExecuteBeforeCurrentCommandFinished( Action action );

    public abstract void BeginCommand( string commandName );
    public abstract void EndCommand();

    public abstract event BeforeCommandStartedHandler BeforeCommandStarted;
    public abstract event BeforeCommandFinishedHandler BeforeCommandFinished;

    public abstract bool IsExecutingCommand { get; }
    public abstract Command CurrentCommand { get; }
    public abstract bool IsUndoInProgress { get; }
    public abstract bool IsRedoInProgress { get; }
  }
}
