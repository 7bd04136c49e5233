namespace JetBrains.dotTrace.Utils.ControlHelper
{
  /// <summary>
  /// Work handed to a control's thread (Control.Invoke).
  /// </summary>
  public delegate void ActionWithoutParams();
}
