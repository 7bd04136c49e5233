/*
 * Exposes a suggestion call that offers no templates: SuggestTemplates returns null for any
 * editor.
 */
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TemplateSuggestionManager
	{
		public TemplateSuggestionManager()
		{
		}

		public ITemplate[] SuggestTemplates(IEditor editor)
		{
			return null;
		}
	}
}
