namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	/// <summary>
	/// Whether completion inserts text or replaces existing text.
	/// </summary>
	public enum CompletionType
	{ Insert, Replace,
		// The names the lookup window uses: Enter inserts, Tab replaces
		SmartCompletion = Insert, WordCompletion = Replace }
}
