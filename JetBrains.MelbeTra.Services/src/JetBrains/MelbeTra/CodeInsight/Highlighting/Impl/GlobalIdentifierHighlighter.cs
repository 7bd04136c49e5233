/*
 * Colours identifiers across a whole file as a highlighting stage. It runs only when full
 * rehighlighting is requested or when the highlighter is not a HighlightingController.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	public class GlobalIdentifierHighlighter : IdentifierHighlighter, IHighlightingStage
	{
		public static readonly Key KEY = new Key("global identifier highlighter");

		public GlobalIdentifierHighlighter(IHighlighter highlighter) : base(highlighter)
		{
		}

		public override Key Key
		{
			get
			{
				return KEY;
			}
		}

		public void ProcessFile(IFile file)
		{
			HighlightingController highlightingController = myHighlighter as HighlightingController;

			if(highlightingController == null || highlightingController.Manager.FullRehighlightingRequired)
			{
				ProcessElement(file);
				myRehighlightedElements.Add(file);
			}
		}
		
		/// <summary>
		/// Only type declarations are descended into among members, so identifiers inside method
		/// bodies are not coloured by this stage.
		/// </summary>
		public override bool InteriorShouldBeProcessed(IElement element)
		{
			if (element is ITypeMemberDeclaration)
				return (element is ITypeDeclaration);
			else
				return true;
		}
	}
}
