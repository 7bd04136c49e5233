/*
 * Holds a syntax error: the tooltip text and range given at construction, shown as
 * ERROR_UNDERLINED with no warning kind and, through the base type's defaults, no quick fixes.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal class SyntaxError : Error
	{
		private string myToolTip;
		private JetBrains.MelbeTra.Util.TextRange myRange;

		public SyntaxError(string myToolTip, TextRange myRange)
		{
			this.myToolTip = myToolTip;
			this.myRange = myRange;
		}

		protected override string ToolTip { get { return myToolTip; } }

		public override TextRange OriginalRange { get { return myRange; } }

		public override HighlightInfoType Type { get { return HighlightInfoType.ERROR_UNDERLINED; } }

		public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }
	}
}
