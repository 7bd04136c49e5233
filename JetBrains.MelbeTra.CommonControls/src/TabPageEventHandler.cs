/*
 * Delegate for tab page events, carrying the sender and TabPageEventArgs.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  public delegate void TabPageEventHandler(object sender, TabPageEventArgs args);
}
