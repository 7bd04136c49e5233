/*
 * A delegate for highlighting events that concern a single editor.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Editor;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	public delegate void HighlightingEventHandler(IEditor editor);
}
