namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Kind of scripts to pop up
	/// </summary>
	public enum TemplateKind
	{
		/// <summary>
		/// LiveTemplate expands an abbreviation; Surround wraps the selection.
		/// </summary>
		LiveTemplate,
		Surround
	}
}
