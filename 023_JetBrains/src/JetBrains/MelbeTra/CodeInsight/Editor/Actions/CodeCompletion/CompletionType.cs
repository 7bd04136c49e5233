namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	/// <summary>
	/// Whether completion inserts text or replaces existing text.
	/// </summary>
	public enum CompletionType
	{ Insert, Replace }
}
