/*
 * Colours C# text for the macros editor. Update lexes a character buffer with the C# language
 * service's caching lexer. GetAttributesForOffset then asks that lexer for the token at an offset
 * and picks keyword, comment, literal or default attributes for it. Until Update has run, every
 * query gets black over the whole document, so Update must come before highlighting shows any
 * colour.
 */
using System.Drawing;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;
   
namespace JetBrains.MacrosEditor.Highlighting
{
	internal class MacrosEditorSyntaxHighlighting : ISyntaxHighlighting
	{
		private CachingLexer myLexer = null;

		private HighlighterAttributes myKeywordHighlighterAttributes	= new HighlighterAttributes(Color.Blue);
		private HighlighterAttributes myStringHighlighterAttributes		= new HighlighterAttributes(Color.Green);
		private HighlighterAttributes myCommentHighlighterAttributes	= new HighlighterAttributes(Color.LightGreen);
		private HighlighterAttributes myUndefHighlighterAttributes		= new HighlighterAttributes(Color.Black);

		public  void Update(char[] buffer)
		{
			LanguageService ls = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);

			this.myLexer = ls.CreateCachingLexer(buffer);
		}

		/// <summary>
		/// Every edit reports the whole document, from 0 to its length, as changed, so all of it is
		/// highlighted again rather than just the edited span.
		/// </summary>
		public TextRange OnDocumentChange(ITextControl textControl, DocumentChangeEventArgs args)
		{
			return new TextRange(0,textControl.Document.GetTextLength());
		}

		public TextRange GetAttributesForOffset(ITextControl textControl, int offset, out HighlighterAttributes attributes)
		{
			TextRange result;			
			// With no lexer yet, the full document range is returned so the caller does not query
			// each offset separately.
			if (this.myLexer == null)
			{
				result = new TextRange(0, textControl.Document.GetTextLength());
				attributes = this.myUndefHighlighterAttributes;
			}
			else
			{
				if (this.myLexer.FindTokenAt(offset))
				{
					// Keywords are checked first. Preprocessor tokens share the light green
					// comment colour with both comment kinds, and literals get green.
					if (CSharpTokenType.KEYWORDS[this.myLexer.TokenType])
					{
						attributes = this.myKeywordHighlighterAttributes;
					}
					else if (CSharpTokenType.PREPROCESSOR[this.myLexer.TokenType] ||
						this.myLexer.TokenType == CSharpTokenType.END_OF_LINE_COMMENT ||
						this.myLexer.TokenType == CSharpTokenType.C_STYLE_COMMENT)
					{
						attributes = this.myCommentHighlighterAttributes;
					}
					else if (CSharpTokenType.LITERALS[this.myLexer.TokenType])
					{
						attributes = this.myStringHighlighterAttributes;
					}
					else
					{
						attributes = this.myUndefHighlighterAttributes;
					}				 
					result = new TextRange(this.myLexer.TokenStart, this.myLexer.TokenEnd - 1);
				}
				else
				{
					// When no token is found at the offset, a range built from that single offset
					// gets the default black.
					result = new TextRange(offset);
					attributes = this.myUndefHighlighterAttributes;
				}
			}
			return result;
		}
	}
}
