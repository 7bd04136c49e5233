/*
 * Handler for an escape key press in an editor, given the key event.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void EditorEscapeHandler(object sender, KeyPressedEventArgs e);
}
