/*
 * Where a template runs: the solution, the editor and a settable start offset.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public interface ITemplateContext
	{		
		ISolution Solution { get; }

		IEditor Editor { get; }

		int StartOffset { set; get; }
	}
}
