namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Direction of a move step, forward or back.
	/// </summary>
	public enum EditorMoveAction
	{
		MoveNext,
		MovePrev
	}
}
