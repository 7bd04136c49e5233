/*
 * Declares the handler signature for object-selection-changed events.
 */
namespace JetBrains.dotTrace.Controls.ObjectsListView
{
  public delegate void ObjectSelectedChangedEventHandler(object sender, ObjectSelectedChangedEventArgs args);
}
