/*
 * Brackets a command in a using block. Creating the cookie calls BeginCommand on the shell's
 * CommandProcessor with the name, and disposing it calls EndCommand.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;

  public struct CommandCookie : IDisposable
  {
    private string myCommandName;

    private CommandCookie( string commandName )
    {
      myCommandName = commandName;
      CommandProcessor.Instance.BeginCommand( myCommandName );
    }

    public static CommandCookie Create( string name )
    {
      return new CommandCookie( name );
    }

    #region IDisposable Members

    public void Dispose()
    {
      CommandProcessor.Instance.EndCommand();
    }

    #endregion
  }
}
