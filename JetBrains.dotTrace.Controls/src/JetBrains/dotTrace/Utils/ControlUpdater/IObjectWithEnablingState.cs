using System;

namespace JetBrains.dotTrace.Utils.ControlUpdater
{
  /// <summary>
  /// An object that is enabled or not and tells when that changes.
  /// </summary>
  public interface IObjectWithEnablingState
  {
    bool Enabled { get; }
    event EventHandler EnabledChanged;
  }
}
