namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Files a template applies to; FileMask uses the template's mask.
	/// </summary>
	public enum TemplateFileContext
	{
		CSharp,
		AnyFile,
		FileMask
	}
}
