/*
 * A delegate that receives an editor and the highlight infos to commit for it.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Editor;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	public delegate void CommitHighlightingHandler(IEditor editor, IHighlightInfo[] highlightInfos);

}
