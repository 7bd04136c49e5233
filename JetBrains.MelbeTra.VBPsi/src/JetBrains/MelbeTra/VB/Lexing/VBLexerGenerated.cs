/*
 * Declares the constants and fields for a table-driven lexer that implements IRawLexer. Each
 * instance keeps its own character buffer, index markers, beginning-of-line flag and current
 * lexical state. The keyword collection, token-text map and transition, accept and character-map
 * tables are static, so every instance shares them.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.VB.Lexing
{
	public partial class VBLexerGenerated : IRawLexer
	{
		private const int YY_F = -1;
		private const int YY_NO_STATE = -1;
		private const int YY_NOT_ACCEPT = 0;
		private const int YY_START = 1;
		private const int YY_END = 2;
		private const int YY_NO_ANCHOR = 4;
		/// <summary>
		/// Both values sit at the top of the 16-bit char range.
		/// </summary>
		private const int YY_BOL = 65534;
		private const int YY_EOF = 65535;
		/// <summary>
		/// The three lexical-state codes are distinct small integers, 0 to 2.
		/// </summary>
		protected const int YYINITIAL = 0;
		protected const int REM_COMMENT_STATE = 1;
		protected const int AFTERIDENTIFIER = 2;
		private const int YY_E_INTERNAL = 0;
		private const int YY_E_MATCH = 1;
		protected TokenNodeType currTokenType;
		protected static CaseInsensitiveKeywordCollection keywords;
		protected static Hashtable ourTokenTypeToText;

		private int yy_buffer_index;
		private int yy_buffer_start;
		private int yy_buffer_end;
		private char[] yy_buffer;
		private int yy_eof_pos;
		private bool yy_at_bol;
		private int yy_lexical_state;

		private static int[] yy_state_dtrans;
		private static string[] yy_error_string;
		private static int[] yy_acpt;
		private static int[] yy_cmap;
		private static int[] yy_rmap;
		private static int[,] yy_nxt;
	}
}
