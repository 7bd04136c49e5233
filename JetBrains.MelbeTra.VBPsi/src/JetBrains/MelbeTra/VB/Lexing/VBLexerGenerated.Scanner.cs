/*
 * Turns a VB character buffer into tokens on request for the engine's lexer calls. Start sets the
 * range and state, and each query runs Locate, which calls LocateToken once per token and keeps
 * its type, end and starting state until Advance moves yy_buffer_start to that end. LocateToken
 * picks Word, Number, StringLiteral, DateLiteralEnd or Operator from the first character, and
 * leaves in yy_lexical_state what the next token may be. The static constructor fills the shared
 * keyword table, the End compounds and the token-to-text map that GetKeywordTextByTokenType reads.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.VB.Lexing
{
	/// <summary>
	/// The scanner, written by hand: each call of LocateToken reads one token from
	/// yy_buffer_start. The lexical states are YYINITIAL, REM_COMMENT_STATE (the rest of a line
	/// after REM is its comment) and AFTERIDENTIFIER (a type character may follow). A token's type
	/// is found on first request, so Start and Advance cost nothing until TokenType is read; past
	/// the end the type is null (the engine reads -1).
	/// </summary>
	public partial class VBLexerGenerated
	{
		/// <summary>
		/// True once the token at yy_buffer_start has been read; Start, Advance and RestoreState
		/// clear it, so the next query reads again.
		/// </summary>
		private bool myLocated;
		/// <summary>
		/// The lexical state in force when the current token began, kept apart because LocateToken
		/// overwrites yy_lexical_state with the state for the token after it.
		/// </summary>
		private int myTokenState;

		protected VBLexerGenerated(char[] buffer)
		{
			yy_buffer = buffer;
			// A new lexer is ready on the whole buffer without a separate Start call.
			Start();
		}

		#region ILexer

		public void Start()
		{
			// With an empty buffer the end offset is -1, so yy_eof_pos is 0 and the first
			// TokenType is already null.
			Start(0, yy_buffer.Length - 1, YYINITIAL);
		}

		/// <summary>
		/// endOffset is the last character lexed, as the engine's token buffer gives it.
		/// </summary>
		public void Start(int startOffset, int endOffset, short state)
		{
			yy_buffer_start = yy_buffer_end = yy_buffer_index = startOffset;
			// Turns the inclusive end into an exclusive bound: Start(4, 9, state) lexes offsets 4
			// through 9 and stops at 10.
			yy_eof_pos = endOffset + 1;
			yy_lexical_state = state;
			yy_at_bol = startOffset == 0;
			myLocated = false;
		}

		public void Advance()
		{
			// Locate first so yy_buffer_end holds this token's end even if no query read it;
			// otherwise Advance would move to an end left over from an earlier token.
			Locate();
			yy_buffer_start = yy_buffer_end;
			myLocated = false;
		}

		public short TokenType
		{
			get { Locate(); return currTokenType; }
		}

		public int TokenStart
		{
			get { Locate(); return yy_buffer_start; }
		}

		public int TokenEnd
		{
			get { Locate(); return yy_buffer_end; }
		}

		public char[] Buffer
		{
			get { return yy_buffer; }
		}

		/// <summary>
		/// The state the current token was read in; lexing started again there reads it again.
		/// </summary>
		public short LexerState
		{
			get { Locate(); return (short) myTokenState; }
		}

		public object SaveState()
		{
			Locate();
			// Locate runs first, so the saved bounds and token state are those of the current
			// token.
			return new int[] { yy_buffer_start, yy_buffer_end, yy_lexical_state, myTokenState, yy_eof_pos };
		}

		public void RestoreState(object state)
		{
			int[] saved = (int[]) state;
			yy_buffer_start = saved[0];
			yy_buffer_end = yy_buffer_index = saved[1];
			yy_lexical_state = saved[2];
			myTokenState = saved[3];
			yy_eof_pos = saved[4];
			myLocated = false;
			Locate(saved[0]);
		}

		#endregion

		private void Locate()
		{
			if (!myLocated)
				Locate(yy_buffer_start);
		}

		private void Locate(int start)
		{
			// Marked as read before the scan; the state is taken first because LocateToken resets
			// yy_lexical_state.
			myLocated = true;
			myTokenState = yy_lexical_state;
			yy_buffer_index = start;
			// At or past the end the token is empty and has no type, and LocateToken is not
			// called, so LocateToken can read yy_buffer[start] without a bound check.
			if (start >= yy_eof_pos)
			{
				currTokenType = null;
				yy_buffer_end = start;
				return;
			}
			currTokenType = LocateToken();
			yy_buffer_end = yy_buffer_index;
		}

		#region Characters

		private char CharAt(int i)
		{
			// Lookahead past the end gives '\0', which no test here takes for a letter, digit,
			// space, quote or line break, so the scans stop there without their own bound checks.
			return i < yy_eof_pos ? yy_buffer[i] : '\0';
		}

		private static bool IsLineBreak(char c)
		{
			// Carriage return, line feed, and the Unicode next-line, line separator and paragraph
			// separator characters.
			return c == '\r' || c == '\n' || c == '\u2028' || c == '\u2029' || c == '\u0085';
		}

		private static bool IsSpace(char c)
		{
			// Other ASCII control whitespace, such as form feed or vertical tab, is not a space
			// here and reaches Operator, which makes it a BAD_TOKEN.
			return c == ' ' || c == '\t' || (c > 127 && char.IsWhiteSpace(c) && !IsLineBreak(c));
		}

		private static bool IsIdentifierStart(char c)
		{
			return char.IsLetter(c) || c == '_';
		}

		private static bool IsIdentifierPart(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		private static bool IsHexDigit(char c)
		{
			return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
		}

		/// <summary>
		/// Only spaces stand between the start of the line and i.
		/// </summary>
		private bool AtLineStart(int i)
		{
			// May walk back past yy_buffer_start; reaching the buffer's start counts as a line
			// start.
			for (i--; i >= 0; i--)
			{
				char c = yy_buffer[i];
				if (IsLineBreak(c)) return true;
				if (!IsSpace(c)) return false;
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Reads the token at yy_buffer_index, leaves yy_buffer_index after it and sets the state for
		/// the next token.
		/// </summary>
		private TokenNodeType LocateToken()
		{
			int start = yy_buffer_index;
			char c = yy_buffer[start];
			int state = yy_lexical_state;
			// A token that sets no state of its own leaves YYINITIAL, so AFTERIDENTIFIER and
			// REM_COMMENT_STATE last for one token only.
			yy_lexical_state = YYINITIAL;

			// The comment begins right after REM and takes its leading spaces too; REM at the end
			// of a line gives no comment token, and the line break is read as usual.
			if (state == REM_COMMENT_STATE && !IsLineBreak(c))
			{
				while (yy_buffer_index < yy_eof_pos && !IsLineBreak(yy_buffer[yy_buffer_index])) yy_buffer_index++;
				return VBTokenType.COMMENT;
			}

			if (IsLineBreak(c))
			{
				yy_buffer_index++;
				// CR LF is one terminator; a lone CR or LF is a terminator of one character.
				if (c == '\r' && CharAt(yy_buffer_index) == '\n') yy_buffer_index++;
				return VBTokenType.LINE_TERMINATOR;
			}

			// A run of spaces and tabs is one WHITE_SPACE token.
			if (IsSpace(c))
			{
				while (IsSpace(CharAt(yy_buffer_index))) yy_buffer_index++;
				return VBTokenType.WHITE_SPACE;
			}

			// Reached only when the character touches the identifier, since a space in between is
			// a WHITE_SPACE token that resets the state. In x$ the $ is TYPECHAR_DOLLAR; in d!key
			// the ! goes to Operator as EXCL, in x&H1F the & starts a hex number, and in a&b the &
			// is the AND operator.
			if (state == AFTERIDENTIFIER)
			{
				TokenNodeType typeChar = TypeChar(c);
				if (typeChar != null)
				{
					char next = CharAt(start + 1);
					bool dictionaryAccess = c == '!' && (IsIdentifierStart(next) || next == '[');
					bool hexOrOctal = c == '&' && (next == 'H' || next == 'h' || next == 'O' || next == 'o') && IsHexDigit(CharAt(start + 2));
					if (!dictionaryAccess && !hexOrOctal && !IsIdentifierPart(next))
					{
						yy_buffer_index++;
						return typeChar;
					}
				}
			}

			// An apostrophe or either typographic single quote comments out the rest of the line,
			// not including its line break.
			if (c == '\'' || c == '\u2018' || c == '\u2019')
			{
				while (yy_buffer_index < yy_eof_pos && !IsLineBreak(yy_buffer[yy_buffer_index])) yy_buffer_index++;
				return VBTokenType.COMMENT;
			}

			// An underscore followed only by spaces up to a line break or the end is a
			// continuation that also takes the break: underscore, two spaces, CR LF is one token
			// of five characters. Other text after it makes the underscore alone a BAD_TOKEN; _x
			// never gets here and goes to Word.
			if (c == '_' && !IsIdentifierPart(CharAt(start + 1)))
			{
				int i = start + 1;
				while (IsSpace(CharAt(i))) i++;
				if (i >= yy_eof_pos || IsLineBreak(yy_buffer[i]))
				{
					if (i < yy_eof_pos)
					{
						i++;
						if (yy_buffer[i - 1] == '\r' && CharAt(i) == '\n') i++;
					}
					yy_buffer_index = i;
					return VBTokenType.LINE_CONTINUATION;
				}
				yy_buffer_index++;
				return VBTokenType.BAD_TOKEN;
			}

			// A letter or underscore starts a word.
			if (IsIdentifierStart(c))
				return Word(start);

			// The escaped identifier ends at the first ] on its line and sets AFTERIDENTIFIER like
			// a plain one; [] or an unclosed [ is a BAD_TOKEN of one character.
			if (c == '[')
			{
				int i = start + 1;
				while (i < yy_eof_pos && yy_buffer[i] != ']' && !IsLineBreak(yy_buffer[i])) i++;
				if (CharAt(i) == ']' && i > start + 1)
				{
					yy_buffer_index = i + 1;
					yy_lexical_state = AFTERIDENTIFIER;
					return VBTokenType.IDENTIFIER;
				}
				yy_buffer_index++;
				return VBTokenType.BAD_TOKEN;
			}

			// A leading dot counts only before a digit, so .5 is a number and the dot in a.b is
			// DOT.
			if ((c >= '0' && c <= '9') || (c == '.' && char.IsDigit(CharAt(start + 1))))
				return Number(start);

			if (c == '&' && (CharAt(start + 1) == 'H' || CharAt(start + 1) == 'h' || CharAt(start + 1) == 'O' || CharAt(start + 1) == 'o') && IsHexDigit(CharAt(start + 2)))
				return Number(start);

			// Any of the three double quote forms opens a string.
			if (c == '"' || c == '\u201C' || c == '\u201D')
				return StringLiteral(start);

			if (c == '#')
			{
				// A # after nothing but spaces on its line stays SHARP, so lines such as #If are
				// not read as literals. Elsewhere #12# is a DATE_LITERAL four characters long, and
				// a # with no valid literal is SHARP.
				if (!AtLineStart(start))
				{
					int end = DateLiteralEnd(start);
					if (end > 0)
					{
						yy_buffer_index = end;
						return VBTokenType.DATE_LITERAL;
					}
				}
				yy_buffer_index++;
				return VBTokenType.SHARP;
			}

			// Everything else is punctuation, an operator or a bad character.
			return Operator(start);
		}

		/// <summary>
		/// An identifier or a keyword; End with one of the words it closes is one token.
		/// </summary>
		private TokenNodeType Word(int start)
		{
			int end = start + 1;
			while (IsIdentifierPart(CharAt(end))) end++;
			yy_buffer_index = end;
			// The lookup ignores case, so END, end and End are the same keyword. A word with no
			// entry sets AFTERIDENTIFIER so that a type character may follow it.
			TokenNodeType keyword = keywords[yy_buffer, start, end];
			if (keyword == null)
			{
				yy_lexical_state = AFTERIDENTIFIER;
				return VBTokenType.IDENTIFIER;
			}
			if (keyword == VBTokenType.REM_KEYWORD)
			{
				yy_lexical_state = REM_COMMENT_STATE;
				return keyword;
			}
			if (keyword == VBTokenType.END_KEYWORD)
			{
				int wordStart = end;
				while (IsSpace(CharAt(wordStart))) wordStart++;
				// Only spaces may separate the words, and at least one must: EndSub is read as one
				// word. End Foo stays END_KEYWORD, and the spaces and Foo become tokens of their
				// own.
				if (wordStart > end && IsIdentifierStart(CharAt(wordStart)))
				{
					int wordEnd = wordStart + 1;
					while (IsIdentifierPart(CharAt(wordEnd))) wordEnd++;
					TokenNodeType closed = keywords[yy_buffer, wordStart, wordEnd];
					TokenNodeType compound = closed == null ? null : (TokenNodeType) ourCompoundEnds[closed];
					if (compound != null)
					{
						// The compound token spans End, the spaces and the closing word.
						yy_buffer_index = wordEnd;
						return compound;
					}
				}
			}
			return keyword;
		}

		private static TokenNodeType TypeChar(char c)
		{
			switch (c)
			{
				case '%': return VBTokenType.TYPECHAR_PERC;
				case '&': return VBTokenType.TYPECHAR_AND;
				case '@': return VBTokenType.TYPECHAR_AT;
				case '!': return VBTokenType.TYPECHAR_EXCL;
				case '#': return VBTokenType.TYPECHAR_SHARP;
				case '$': return VBTokenType.TYPECHAR_DOLLAR;
				default: return null;
			}
		}

		/// <summary>
		/// Decimal, &amp;H and &amp;O integers and floating point numbers with their type suffix: a
		/// fraction, an exponent or a suffix of F, R, D, !, # or @ makes a floating point literal.
		/// </summary>
		private TokenNodeType Number(int start)
		{
			// 1.5E+3F reads as digits 1, fraction .5, exponent E+3 and suffix F, one
			// FLOATPOINT_LITERAL; 42 with no fraction, exponent or floating suffix is an
			// INTEGER_LITERAL.
			int i = start;
			bool floating = false;
			if (yy_buffer[i] == '&')
			{
				// &H takes hex digits and &O the octal digits 0 to 7; after &H, a D or F is a hex
				// digit, not a suffix.
				bool hex = yy_buffer[i + 1] == 'H' || yy_buffer[i + 1] == 'h';
				i += 2;
				while (hex ? IsHexDigit(CharAt(i)) : (CharAt(i) >= '0' && CharAt(i) <= '7')) i++;
			}
			else
			{
				while (char.IsDigit(CharAt(i))) i++;
				// The dot needs a digit after it, so 1. ends the number at 1 and leaves the dot as
				// DOT.
				if (CharAt(i) == '.' && char.IsDigit(CharAt(i + 1)))
				{
					floating = true;
					i++;
					while (char.IsDigit(CharAt(i))) i++;
				}
				char e = CharAt(i);
				// E is taken only with digits after it, optionally signed: in 1E the number ends
				// before the E.
				if (e == 'E' || e == 'e')
				{
					int j = i + 1;
					if (CharAt(j) == '+' || CharAt(j) == '-') j++;
					if (char.IsDigit(CharAt(j)))
					{
						floating = true;
						i = j;
						while (char.IsDigit(CharAt(i))) i++;
					}
				}
			}
			char s = char.ToUpperInvariant(CharAt(i));
			char s2 = char.ToUpperInvariant(CharAt(i + 1));
			// The two-letter suffixes US, UI and UL are tried before the one-letter ones. A suffix
			// followed by a letter, digit or underscore is not taken, so 10Lx ends after 10.
			if (s == 'U' && (s2 == 'S' || s2 == 'I' || s2 == 'L') && !IsIdentifierPart(CharAt(i + 2)))
				i += 2;
			else if ((s == 'S' || s == 'I' || s == 'L' || s == '%' || s == '&') && !IsIdentifierPart(CharAt(i + 1)))
				i++;
			else if ((s == 'F' || s == 'R' || s == 'D' || s == '!' || s == '#' || s == '@') && !IsIdentifierPart(CharAt(i + 1)))
			{
				// A floating suffix makes the literal floating even without a fraction: 2R is a
				// FLOATPOINT_LITERAL.
				floating = true;
				i++;
			}
			yy_buffer_index = i;
			return floating ? VBTokenType.FLOATPOINT_LITERAL : VBTokenType.INTEGER_LITERAL;
		}

		/// <summary>
		/// "..." with "" for a quote inside; a c after the closing quote makes a character
		/// literal. An unclosed string ends with its line.
		/// </summary>
		private TokenNodeType StringLiteral(int start)
		{
			int i = start + 1;
			while (i < yy_eof_pos && !IsLineBreak(yy_buffer[i]))
			{
				char c = yy_buffer[i];
				// Any of the three double quote forms closes the string, and any two in a row, of
				// the same form or not, stand for one quote inside it.
				if (c == '"' || c == '\u201C' || c == '\u201D')
				{
					char next = CharAt(i + 1);
					if (next == '"' || next == '\u201C' || next == '\u201D')
					{
						i += 2;
						continue;
					}
					i++;
					// "x"c becomes a CHAR_LITERAL that includes the c; in "x"cd the string ends at
					// its quote and cd is read next as a word.
					if ((CharAt(i) == 'c' || CharAt(i) == 'C') && !IsIdentifierPart(CharAt(i + 1)))
					{
						yy_buffer_index = i + 1;
						return VBTokenType.CHAR_LITERAL;
					}
					yy_buffer_index = i;
					return VBTokenType.STRING_LITERAL;
				}
				i++;
			}
			// An unclosed string stops before the line break or at the end, so the break stays a
			// token of its own.
			yy_buffer_index = i;
			return VBTokenType.STRING_LITERAL;
		}

		/// <summary>
		/// The end of #date# at start (digits, / - : . spaces, AM and PM), or 0.
		/// </summary>
		private int DateLiteralEnd(int start)
		{
			bool digit = false;
			for (int i = start + 1; i < yy_eof_pos; i++)
			{
				char c = yy_buffer[i];
				// The literal needs at least one digit: ## and #AM# give 0, and the caller falls
				// back to SHARP.
				if (c == '#') return digit ? i + 1 : 0;
				if (char.IsDigit(c)) digit = true;
				else if (!(c == '/' || c == '-' || c == ':' || c == '.' || c == ' ' || c == '\t' || "AaPpMm".IndexOf(c) >= 0)) return 0;
			}
			// Reaching the end, or any character outside the list, a line break included, gives 0.
			return 0;
		}

		private TokenNodeType Operator(int start)
		{
			char c = yy_buffer[start];
			char next = CharAt(start + 1);
			// Every operator is at least one character; the two- and three-character forms advance
			// further below.
			yy_buffer_index = start + 1;
			switch (c)
			{
				case '(': return VBTokenType.LPARENTH;
				case ')': return VBTokenType.RPARENTH;
				case '{': return VBTokenType.LBRACE;
				case '}': return VBTokenType.RBRACE;
				case ',': return VBTokenType.COMMA;
				case '.': return VBTokenType.DOT;
				case '=': return VBTokenType.EQ;
				case '!': return VBTokenType.EXCL;
				case ':': return VBTokenType.COLON;
				case '+': return Assign(next, VBTokenType.PLUS, VBTokenType.PLUSEQ);
				case '-': return Assign(next, VBTokenType.MINUS, VBTokenType.MINUSEQ);
				case '*': return Assign(next, VBTokenType.ASTERISK, VBTokenType.ASTERISKEQ);
				case '/': return Assign(next, VBTokenType.DIV, VBTokenType.DIVEQ);
				case '\\': return Assign(next, VBTokenType.BACKSLASH, VBTokenType.BACKSLASHEQ);
				case '^': return Assign(next, VBTokenType.XOR, VBTokenType.XOREQ);
				case '&': return Assign(next, VBTokenType.AND, VBTokenType.ANDEQ);
				case '<':
					if (next == '>') { yy_buffer_index++; return VBTokenType.NE; }
					if (next == '=') { yy_buffer_index++; return VBTokenType.LE; }
					// Both shifts check for a trailing =, so <<= is one LTLTEQ token of three
					// characters.
					if (next == '<') { yy_buffer_index++; return Assign(CharAt(start + 2), VBTokenType.LTLT, VBTokenType.LTLTEQ); }
					return VBTokenType.LT;
				case '>':
					if (next == '=') { yy_buffer_index++; return VBTokenType.GE; }
					if (next == '>') { yy_buffer_index++; return Assign(CharAt(start + 2), VBTokenType.GTGT, VBTokenType.GTGTEQ); }
					return VBTokenType.GT;
				default:
					// An unmatched character, such as $ or % where no type character is allowed,
					// is a BAD_TOKEN of one character.
					return VBTokenType.BAD_TOKEN;
			}
		}

		private TokenNodeType Assign(char next, TokenNodeType op, TokenNodeType assignment)
		{
			// The = joins the token when it follows: + then = is PLUSEQ, and + alone is PLUS.
			if (next != '=') return op;
			yy_buffer_index++;
			return assignment;
		}

		#region Keywords

		/// <summary>
		/// The words that End joins into one token, with that token.
		/// </summary>
		private static readonly Hashtable ourCompoundEnds = new Hashtable();

		static VBLexerGenerated()
		{
			// The tables are built once here and shared by every lexer.
			keywords = new CaseInsensitiveKeywordCollection();
			ourTokenTypeToText = new Hashtable();
			string[] words = {
				"AddHandler", "AddressOf", "Alias", "And", "AndAlso", "Ansi", "As", "Assembly", "Auto", "Boolean", "ByRef", "Byte",
				"ByVal", "Call", "Case", "Catch", "CBool", "CByte", "CChar", "CDate", "CDbl", "CDec", "Char", "CInt", "Class", "CLng",
				"CObj", "Const", "CShort", "CSng", "CStr", "CType", "Date", "Decimal", "Declare", "Default", "Delegate", "Dim",
				"DirectCast", "Do", "Double", "Each", "Else", "ElseIf", "End", "EndIf", "Enum", "Erase", "Error", "Event", "Exit",
				"False", "Finally", "For", "Friend", "Function", "Get", "GetType", "GoSub", "GoTo", "Handles", "If", "Implements",
				"Imports", "In", "Inherits", "Integer", "Interface", "Is", "Let", "Lib", "Like", "Long", "Loop", "Me", "Mod", "Module",
				"MustInherit", "MustOverride", "MyBase", "MyClass", "Namespace", "New", "Next", "Not", "Nothing", "NotInheritable",
				"NotOverridable", "Object", "On", "Option", "Optional", "Or", "OrElse", "Overloads", "Overridable", "Overrides",
				"ParamArray", "Preserve", "Private", "Property", "Protected", "Public", "RaiseEvent", "ReadOnly", "ReDim", "REM",
				"RemoveHandler", "Resume", "Return", "Select", "Set", "Shadows", "Shared", "Short", "Single", "Static", "Step", "Stop",
				"String", "Structure", "Sub", "SyncLock", "Then", "Throw", "To", "True", "Try", "TypeOf", "Unicode", "Until",
				"Variant", "Wend", "When", "While", "With", "WithEvents", "WriteOnly", "Xor", "CSByte", "CUShort", "CUInt", "CULng",
				"Custom", "SByte", "UShort", "UInteger", "ULong", "Using", "Continue", "TryCast", "Global", "IsNot", "My", "Partial",
				"Of", "Operator", "Widening", "Narrowing", "IsTrue", "IsFalse"
			};
			// words and types pair by index: each word is stored with the type at the same place,
			// so an entry added to one list needs its partner at the same place in the other.
			TokenNodeType[] types = {
				VBTokenType.ADDHANDLER_KEYWORD, VBTokenType.ADDRESSOF_KEYWORD, VBTokenType.ALIAS_KEYWORD, VBTokenType.AND_KEYWORD, VBTokenType.ANDALSO_KEYWORD, VBTokenType.ANSI_KEYWORD, VBTokenType.AS_KEYWORD, VBTokenType.ASSEMBLY_KEYWORD, VBTokenType.AUTO_KEYWORD, VBTokenType.BOOLEAN_KEYWORD, VBTokenType.BYREF_KEYWORD, VBTokenType.BYTE_KEYWORD,
				VBTokenType.BYVAL_KEYWORD, VBTokenType.CALL_KEYWORD, VBTokenType.CASE_KEYWORD, VBTokenType.CATCH_KEYWORD, VBTokenType.CBOOL_KEYWORD, VBTokenType.CBYTE_KEYWORD, VBTokenType.CCHAR_KEYWORD, VBTokenType.CDATE_KEYWORD, VBTokenType.CDBL_KEYWORD, VBTokenType.CDEC_KEYWORD, VBTokenType.CHAR_KEYWORD, VBTokenType.CINT_KEYWORD, VBTokenType.CLASS_KEYWORD, VBTokenType.CLNG_KEYWORD,
				VBTokenType.COBJ_KEYWORD, VBTokenType.CONST_KEYWORD, VBTokenType.CSHORT_KEYWORD, VBTokenType.CSNG_KEYWORD, VBTokenType.CSTR_KEYWORD, VBTokenType.CTYPE_KEYWORD, VBTokenType.DATE_KEYWORD, VBTokenType.DECIMAL_KEYWORD, VBTokenType.DECLARE_KEYWORD, VBTokenType.DEFAULT_KEYWORD, VBTokenType.DELEGATE_KEYWORD, VBTokenType.DIM_KEYWORD,
				VBTokenType.DIRECTCAST_KEYWORD, VBTokenType.DO_KEYWORD, VBTokenType.DOUBLE_KEYWORD, VBTokenType.EACH_KEYWORD, VBTokenType.ELSE_KEYWORD, VBTokenType.ELSEIF_KEYWORD, VBTokenType.END_KEYWORD, VBTokenType.ENDIF_KEYWORD, VBTokenType.ENUM_KEYWORD, VBTokenType.ERASE_KEYWORD, VBTokenType.ERROR_KEYWORD, VBTokenType.EVENT_KEYWORD, VBTokenType.EXIT_KEYWORD,
				VBTokenType.FALSE_KEYWORD, VBTokenType.FINALLY_KEYWORD, VBTokenType.FOR_KEYWORD, VBTokenType.FRIEND_KEYWORD, VBTokenType.FUNCTION_KEYWORD, VBTokenType.GET_KEYWORD, VBTokenType.GETTYPE_KEYWORD, VBTokenType.GOSUB_KEYWORD, VBTokenType.GOTO_KEYWORD, VBTokenType.HANDLES_KEYWORD, VBTokenType.IF_KEYWORD, VBTokenType.IMPLEMENTS_KEYWORD,
				VBTokenType.IMPORTS_KEYWORD, VBTokenType.IN_KEYWORD, VBTokenType.INHERITS_KEYWORD, VBTokenType.INTEGER_KEYWORD, VBTokenType.INTERFACE_KEYWORD, VBTokenType.IS_KEYWORD, VBTokenType.LET_KEYWORD, VBTokenType.LIB_KEYWORD, VBTokenType.LIKE_KEYWORD, VBTokenType.LONG_KEYWORD, VBTokenType.LOOP_KEYWORD, VBTokenType.ME_KEYWORD, VBTokenType.MOD_KEYWORD, VBTokenType.MODULE_KEYWORD,
				VBTokenType.MUSTINHERIT_KEYWORD, VBTokenType.MUSTOVERRIDE_KEYWORD, VBTokenType.MYBASE_KEYWORD, VBTokenType.MYCLASS_KEYWORD, VBTokenType.NAMESPACE_KEYWORD, VBTokenType.NEW_KEYWORD, VBTokenType.NEXT_KEYWORD, VBTokenType.NOT_KEYWORD, VBTokenType.NOTHING_KEYWORD, VBTokenType.NOTINHERITABLE_KEYWORD,
				VBTokenType.NOTOVERRIDABLE_KEYWORD, VBTokenType.OBJECT_KEYWORD, VBTokenType.ON_KEYWORD, VBTokenType.OPTION_KEYWORD, VBTokenType.OPTIONAL_KEYWORD, VBTokenType.OR_KEYWORD, VBTokenType.ORELSE_KEYWORD, VBTokenType.OVERLOADS_KEYWORD, VBTokenType.OVERRIDABLE_KEYWORD, VBTokenType.OVERRIDES_KEYWORD,
				VBTokenType.PARAMARRAY_KEYWORD, VBTokenType.PRESERVE_KEYWORD, VBTokenType.PRIVATE_KEYWORD, VBTokenType.PROPERTY_KEYWORD, VBTokenType.PROTECTED_KEYWORD, VBTokenType.PUBLIC_KEYWORD, VBTokenType.RAISEEVENT_KEYWORD, VBTokenType.READONLY_KEYWORD, VBTokenType.REDIM_KEYWORD, VBTokenType.REM_KEYWORD,
				VBTokenType.REMOVEHANDLER_KEYWORD, VBTokenType.RESUME_KEYWORD, VBTokenType.RETURN_KEYWORD, VBTokenType.SELECT_KEYWORD, VBTokenType.SET_KEYWORD, VBTokenType.SHADOWS_KEYWORD, VBTokenType.SHARED_KEYWORD, VBTokenType.SHORT_KEYWORD, VBTokenType.SINGLE_KEYWORD, VBTokenType.STATIC_KEYWORD, VBTokenType.STEP_KEYWORD, VBTokenType.STOP_KEYWORD,
				VBTokenType.STRING_KEYWORD, VBTokenType.STRUCTURE_KEYWORD, VBTokenType.SUB_KEYWORD, VBTokenType.SYNCLOCK_KEYWORD, VBTokenType.THEN_KEYWORD, VBTokenType.THROW_KEYWORD, VBTokenType.TO_KEYWORD, VBTokenType.TRUE_KEYWORD, VBTokenType.TRY_KEYWORD, VBTokenType.TYPEOF_KEYWORD, VBTokenType.UNICODE_KEYWORD, VBTokenType.UNTIL_KEYWORD,
				VBTokenType.VARIANT_KEYWORD, VBTokenType.WEND_KEYWORD, VBTokenType.WHEN_KEYWORD, VBTokenType.WHILE_KEYWORD, VBTokenType.WITH_KEYWORD, VBTokenType.WITHEVENTS_KEYWORD, VBTokenType.WRITEONLY_KEYWORD, VBTokenType.XOR_KEYWORD, VBTokenType.CSBYTE_KEYWORD, VBTokenType.CUSHORT_KEYWORD, VBTokenType.CUINT_KEYWORD, VBTokenType.CULNG_KEYWORD,
				VBTokenType.CUSTOM_KEYWORD, VBTokenType.SBYTE_KEYWORD, VBTokenType.USHORT_KEYWORD, VBTokenType.UINT_KEYWORD, VBTokenType.ULNG_KEYWORD, VBTokenType.USING_KEYWORD, VBTokenType.CONTINUE_KEYWORD, VBTokenType.TRYCAST_KEYWORD, VBTokenType.GLOBAL_KEYWORD, VBTokenType.ISNOT_KEYWORD, VBTokenType.MY_KEYWORD, VBTokenType.PARTIAL_KEYWORD,
				VBTokenType.OF_KEYWORD, VBTokenType.OPERATOR_KEYWORD, VBTokenType.WIDENING_KEYWORD, VBTokenType.NARROWING_KEYWORD, VBTokenType.ISTRUE_KEYWORD, VBTokenType.ISFALSE_KEYWORD
			};
			for (int i = 0; i < words.Length; i++)
			{
				// IsTrue and IsFalse name operators; they are read as identifiers.
				if (types[i] != VBTokenType.ISTRUE_KEYWORD && types[i] != VBTokenType.ISFALSE_KEYWORD)
					keywords.Add(words[i], types[i]);
				// The text map still records IsTrue and IsFalse, so GetKeywordTextByTokenType can
				// write them.
				ourTokenTypeToText[types[i]] = words[i];
			}

			string[] ends = { "AddHandler", "Class", "Enum", "Event", "Function", "Get", "If", "Interface", "Module", "Namespace", "Property",
				"RaiseEvent", "RemoveHandler", "Select", "Set", "Structure", "Sub", "SyncLock", "Try", "While", "With", "Operator", "Using" };
			TokenNodeType[] endTypes = { VBTokenType.END_ADDHANDLER, VBTokenType.END_CLASS, VBTokenType.END_ENUM, VBTokenType.END_EVENT,
				VBTokenType.END_FUNCTION, VBTokenType.END_GET, VBTokenType.END_IF, VBTokenType.END_INTERFACE, VBTokenType.END_MODULE,
				VBTokenType.END_NAMESPACE, VBTokenType.END_PROPERTY, VBTokenType.END_RAISEEVENT, VBTokenType.END_REMOVEHANDLER, VBTokenType.END_SELECT,
				VBTokenType.END_SET, VBTokenType.END_STRUCTURE, VBTokenType.END_SUB, VBTokenType.END_SYNCLOCK, VBTokenType.END_TRY,
				VBTokenType.END_WHILE, VBTokenType.END_WITH, VBTokenType.END_OPERATOR, VBTokenType.END_USING };
			for (int i = 0; i < ends.Length; i++)
			{
				// The keys are keyword token types looked up in the table filled above, so this
				// loop must run after that one. Each closing word must be a keyword, or its key
				// would be null, which Hashtable rejects.
				ourCompoundEnds[keywords[ends[i]]] = endTypes[i];
				// The text always has a single space, such as End Sub, whatever spacing the source
				// had.
				ourTokenTypeToText[endTypes[i]] = "End " + ends[i];
			}

			TokenNodeType[] symbolTypes = { VBTokenType.LPARENTH, VBTokenType.RPARENTH, VBTokenType.LBRACE, VBTokenType.RBRACE, VBTokenType.COMMA,
				VBTokenType.DOT, VBTokenType.EQ, VBTokenType.GT, VBTokenType.GE, VBTokenType.LT, VBTokenType.LE, VBTokenType.NE, VBTokenType.EXCL,
				VBTokenType.COLON, VBTokenType.PLUS, VBTokenType.PLUSEQ, VBTokenType.MINUS, VBTokenType.MINUSEQ, VBTokenType.ASTERISK,
				VBTokenType.ASTERISKEQ, VBTokenType.DIV, VBTokenType.DIVEQ, VBTokenType.AND, VBTokenType.ANDEQ, VBTokenType.XOR, VBTokenType.XOREQ,
				VBTokenType.SHARP, VBTokenType.BACKSLASH, VBTokenType.BACKSLASHEQ, VBTokenType.LTLT, VBTokenType.GTGT, VBTokenType.LTLTEQ,
				VBTokenType.GTGTEQ, VBTokenType.TYPECHAR_PERC, VBTokenType.TYPECHAR_AND, VBTokenType.TYPECHAR_AT, VBTokenType.TYPECHAR_EXCL,
				VBTokenType.TYPECHAR_SHARP, VBTokenType.TYPECHAR_DOLLAR, VBTokenType.LINE_TERMINATOR, VBTokenType.WHITE_SPACE };
			string[] symbols = { "(", ")", "{", "}", ",", ".", "=", ">", ">=", "<", "<=", "<>", "!", ":", "+", "+=", "-", "-=", "*", "*=",
				"/", "/=", "&", "&=", "^", "^=", "#", "\\", "\\=", "<<", ">>", "<<=", ">>=", "%", "&", "@", "!", "#", "$", "\r\n", " " };
			// symbols and symbolTypes pair by index, and the loop follows symbols. & appears
			// twice, for AND and TYPECHAR_AND, and the terminator and space tokens get CR LF and
			// one space as their text.
			for (int i = 0; i < symbols.Length; i++)
				ourTokenTypeToText[symbolTypes[i]] = symbols[i];
		}

		/// <summary>
		/// The text of a keyword, symbol or compound End token, as VB code writes it; null for the
		/// tokens whose text varies.
		/// </summary>
		public static string GetKeywordTextByTokenType(TokenNodeType tokenType)
		{
			return (string) ourTokenTypeToText[tokenType];
		}

		#endregion
	}
}
