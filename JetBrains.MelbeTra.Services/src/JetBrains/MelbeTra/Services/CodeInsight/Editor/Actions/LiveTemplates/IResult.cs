namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Result of evaluating an expression.
	/// </summary>
	public interface IResult
	{
		/// <summary>
		/// Returns the text of result item to be inserted in templates expression
		/// </summary>
		string Text { get; }
	}
}
