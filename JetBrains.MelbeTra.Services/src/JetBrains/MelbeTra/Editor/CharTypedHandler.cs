/*
 * Callback for a character typed into an editor.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void CharTypedHandler(IEditor editor, char charTyped);
}
