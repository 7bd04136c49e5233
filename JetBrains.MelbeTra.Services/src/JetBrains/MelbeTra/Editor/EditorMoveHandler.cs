/*
 * Handler for a move in the editor, given the sender and the move data.
 */
namespace JetBrains.MelbeTra.Editor
{
	public delegate void EditorMoveHandler(object sender, EditorMoveEventArgs e);
}
