using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Runs live templates and surround templates in an editor.
	/// </summary>
	public interface ILiveTemplatesController : IShellComponent
	{
		/// <summary>
		/// Executes template on current caret position
		/// </summary>
		/// <remarks>
		/// Searches all applicable templates for the current editor position, and provides lookup
		/// if appropriate templates found.
		/// Also checks for surroundable selection, and pops up lookup with appropriate surroundings
		/// </remarks>
		/// <param name="editor">Editor</param>
		/// <returns>True, if some template has been applied automatically. False - if nothing applicable here was found</returns>
		bool ExecuteTemplate(IEditor editor);

		/// <summary>
		/// Executes specified template at current caret position
		/// </summary>
		/// <returns>true, if user successfully completed or cancelled template expansion. False, if template
		/// requested fall back</returns>
		bool ExecuteTemplate(ITemplate template, IEditor editor);

		/// <summary>
		/// Executes specified template at current caret position. 
		/// All selected text will be replaced by dedicated fields
		/// </summary>		
		bool ExecuteTemplateOver(IEditor editor, TextRange endSelectionRange, 
			params TemplateFieldInfo[] templateFieldInfos);
	}
}
