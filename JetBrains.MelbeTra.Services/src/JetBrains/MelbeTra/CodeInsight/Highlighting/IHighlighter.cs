/*
 * Receives highlight infos filed under a Key and exposes an interrupt flag.
 */
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
	public interface IHighlighter {
		bool InterruptFlag {
			get  ;			
		}

		void AddHighlightInfo(Key key, IHighlightInfo info);
	}
}
