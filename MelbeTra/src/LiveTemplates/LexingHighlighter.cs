/*
 * Re-colours a template's text whenever the attached ITextEditor reports a change. Each time, it
 * lexes the whole text from the start with TemplateLexer and colours every token. Identifiers are
 * brown, except the four special $…$ names, which are dark blue. String and character literals are
 * green, keywords are blue, and everything else is black. All colouring happens between
 * BeginHighlight and EndHighlight on the editor.
 */
using System;
using System.Drawing;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Lexing;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Highlights a text using a lexer of CSharp.
	/// </summary>
	public class LexingHighlighter
	{
		/// <summary>
		/// Lexer token type codes compared against TokenType below.
		/// </summary>
		private const int IDENTIFIER_TOKEN = 162;
		private const int STRING_LITERAL_TOKEN = 145;
		private const int CHARACTER_LITERAL_TOKEN = 146;

		ITextEditor myTextEditor;

		public LexingHighlighter(ITextEditor textEditor)
		{
			myTextEditor = textEditor;

			// Subscribes once in the constructor. From then on, every editor text change triggers
			// a full re-highlight.
			myTextEditor.TextChanged += new EventHandler(OnTextChanged); 
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			ArrayList lastTextPositions = new ArrayList();
			string text = myTextEditor.GetText();

			TemplateLexer lexer = new TemplateLexer(text.ToCharArray());
			lexer.Start();

			myTextEditor.BeginHighlight();
			try
			{
				// The lexer signals the end of input with a negative TokenType.
				while (lexer.TokenType >= 0)
				{
					Color color = Color.Black;

					if (lexer.TokenType == IDENTIFIER_TOKEN)
					{
						string tokenString = text.Substring(lexer.TokenStart, lexer.TokenEnd - lexer.TokenStart);
						if (tokenString == "$END$" || 
							tokenString == "$SELECTION$" ||
							tokenString == "$SELSTART$" || 
							tokenString == "$SELEND$")
						{
							color = Color.DarkBlue;
						}
						else
						{
							color = Color.Brown;
						}

						// Records start offsets of identifier and literal tokens in a list local
						// to this call.
						lastTextPositions.Add(lexer.TokenStart);
					}
					else if (lexer.TokenType == STRING_LITERAL_TOKEN || 
						lexer.TokenType == CHARACTER_LITERAL_TOKEN)
					{
						color = Color.Green;

						lastTextPositions.Add(lexer.TokenStart);
					}
					else if (CSharpTokenType.IsKeyword(lexer.TokenType))
					{
						color = Color.Blue;
					}

					// Every token gets a colour, including black for plain ones, so colours left
					// over from earlier text are overwritten.
					myTextEditor.SetColor(new TextRange(lexer.TokenStart, lexer.TokenEnd), color);

					lexer.Advance();
				}
			}
			finally
			{
				// In finally so the editor's focus state is restored even if lexing or colouring
				// throws.
				myTextEditor.EndHighlight();
			}
		}
	}
}
