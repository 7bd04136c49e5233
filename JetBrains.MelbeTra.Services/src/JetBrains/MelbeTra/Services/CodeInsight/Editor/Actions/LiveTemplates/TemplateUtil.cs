/*
 * Finds a field of a result context by exact, case-sensitive name. The first match wins, and null
 * means no match.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public sealed class TemplateUtil
	{
		private TemplateUtil()
		{
		}

		public static TemplateField GetFieldByName(ITemplateResultContext templateResultContext, string name)
		{
			foreach (TemplateField templateField in templateResultContext.Fields)
			{
				if (templateField.Name == name)
				{
					return templateField;
				}
			}

			return null;
		}
	}
}
