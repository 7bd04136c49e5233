using System;

namespace JetBrains.MelbeTra.Util
{
  public delegate void Runnable();
  public delegate int Locator<T>(T item);
  public delegate int Comparator<T>(T x, T y);

  public interface IFilter
  {
    /// <summary>
    /// Returns true to keep the object.
    /// </summary>
    bool Accept(object o);
  }

  /// <summary>
  /// Lower is more important (see Logger.LogMessage): ERROR is kept at every setting, MAX only when
  /// the level is set to MAX. INFO is the same as NORMAL.
  /// </summary>
  public enum LoggingLevel
  {
    NORMAL,
    VERBOSE,
    MAX,
    ERROR = -1,
    INFO = NORMAL
  }
  public interface ILogEventListener
  {
    void OnMessage(string message);
    void OnException(Exception e);
    void OnError(string error);
  }
}
