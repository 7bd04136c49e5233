namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Files a template applies to; FileMask uses the template's mask.
	/// </summary>
	public enum TemplateFileContext
	{
		CSharp,
		AnyFile,
		FileMask,
		// The names the add-in's template dialogs use for the same contexts
		Language = CSharp,
		Anywhere = AnyFile,
		Text = AnyFile,
		Mask = FileMask
	}
}
