/*
 * Holds a template's fields. Init is given the template context and result, and Finalize is given
 * a context and the termination type.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public interface ITemplateResultContext
	{
		TemplateField[] Fields { get; }

		void Init(ITemplateContext templateContext, TemplateResult templateResult);

		void Finalize(ITemplateContext context, TerminationType terminationType);
	}
}
