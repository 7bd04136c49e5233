/*
 * Signature for handlers that receive a clicked link's event arguments.
 */
namespace JetBrains.MelbeTra.StackTraceExplorer {
  public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs args);
}
