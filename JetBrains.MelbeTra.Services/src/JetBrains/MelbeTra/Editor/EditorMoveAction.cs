namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Direction of a move step, forward or back.
	/// </summary>
	public enum EditorMoveAction
	{
		MoveNext,
		MovePrev,
		// The names the add-in's actions use for the same moves
		NEXT = MoveNext,
		PREVIOUS = MovePrev,
		Prev = MovePrev
	}
}
