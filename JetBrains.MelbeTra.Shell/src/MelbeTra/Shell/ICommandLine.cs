namespace JetBrains.MelbeTra.Shell
{
  public interface ICommandLine
  {
    /// <summary>
    /// Every lookup takes an explicit case-sensitivity flag, not a fixed rule.
    /// </summary>
    bool IsKeyDefined(string key, bool caseSensitive);
    string GetKeyValue(string key, bool caseSensitive);
    string[] GetKeyValues(string key, bool caseSensitive);
    string[] Keys { get;}
    string[] Parameters { get; }
  }
}
