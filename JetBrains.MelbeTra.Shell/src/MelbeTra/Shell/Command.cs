/*
 * Wraps a command name in a value type; Empty is a preset command named "EmptyCommand".
 */
namespace JetBrains.MelbeTra.Shell
{
  public struct Command
  {
    public static Command Empty = new Command( "EmptyCommand" );

    private string myName;

    public string Name
    {
      get { return myName; }
      set { myName = value; }
    }

    public Command( string name )
    {
      myName = name;
    }
  }
}
