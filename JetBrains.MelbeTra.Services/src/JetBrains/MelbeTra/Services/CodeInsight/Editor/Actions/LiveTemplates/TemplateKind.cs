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
		Surround,
		// The names the add-in's options pages and actions use: the live templates to insert and
		// the user's surround templates
		PreferenceTemplate = LiveTemplate,
		Insert = LiveTemplate,
		User = Surround
	}
}
