/*
 * Handler for a key pressed in an editor, given the key event.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void KeyPressedEventHandler(object sender, KeyPressedEventArgs e);
}
