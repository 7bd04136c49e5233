/*
 * A highlighting stage processes a PSI file under its Key and reports the elements it
 * rehighlighted.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
	public interface IHighlightingStage 
	{
		void ProcessFile(Psi.IFile file);

		Key Key 
		{
			get  ;
		}
	
		IElement[] RehighlightedElements
		{
			get  ;
		}
	}
}
