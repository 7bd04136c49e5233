namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// Wraps a command name. The static Empty is the default value, whose Name is null.
  /// </summary>
  public struct Command
  {
    public static Command Empty;
    
    public string Name
    {
      get
      {
        return myName;
      }
      set
      {
        myName = value;
      }
    }

    public Command(string name)
    {
      myName = name;
    }

    private string myName;
  }
}
