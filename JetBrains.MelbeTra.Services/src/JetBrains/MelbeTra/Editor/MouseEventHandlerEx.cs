/*
 * Handler for mouse events that carry the extended mouse event arguments.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void MouseEventHandlerEx(object sender, MouseEventArgsEx e);
}
