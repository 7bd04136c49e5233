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

  public enum LoggingLevel
  {
    NORMAL,
    VERBOSE
  }
  public interface ILogEventListener
  {
    void OnMessage(string message);
    void OnException(Exception e);
    void OnError(string error);
  }
}
