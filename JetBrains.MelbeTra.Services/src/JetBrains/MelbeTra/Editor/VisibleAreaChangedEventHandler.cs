/*
 * Handler for a change of an editor's visible area.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void VisibleAreaChangedEventHandler(object sender, VisibleAreaChangedEventArgs e);	
}
