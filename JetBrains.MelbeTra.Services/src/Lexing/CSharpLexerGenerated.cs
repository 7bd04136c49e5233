using System;
using System.Collections;
using System.Globalization;

namespace JetBrains.MelbeTra.Lexing
{
  public partial class CSharpLexerGenerated : ILexer
  {
    private const int YY_F = -1;
    private const int YY_NO_STATE = -1;
    private const int YY_NOT_ACCEPT = 0;
    private const int YY_START = 1;
    private const int YY_END = 2;
    private const int YY_NO_ANCHOR = 4;
    /// <summary>
    /// These sentinels take the top two values of the 16-bit char range, above every ordinary text
    /// character.
    /// </summary>
    private const int YY_BOL = 65534;

    /// <summary>
    /// Lexical state numbers are 0, 1 and 2, and must stay distinct from one another.
    /// </summary>
    protected const int PPSTATE = 2;
    protected const int YYINITIAL = 0;
    protected const int WAITNL = 1;

    private const int YY_E_INTERNAL = 0;
    private const int YY_E_MATCH = 1;

    static private int[] yy_state_dtrans;
    static private string[] yy_error_string;
    static private int[] yy_acpt;
    static private int[] yy_cmap;
    static private int[] yy_rmap;
    static private int[,] yy_nxt;

    /// <summary>
    /// Character classes of yy_cmap: every ASCII character is a class of its own, numbered by its
    /// code; the rest of Unicode falls into the classes below, as the C# specification sorts it
    /// for identifiers, white space and line breaks.
    /// </summary>
    private const int YY_CLASS_LETTER = 128;
    private const int YY_CLASS_IDENT_PART = 129;
    private const int YY_CLASS_SPACE = 130;
    private const int YY_CLASS_NEW_LINE = 131;
    private const int YY_CLASS_OTHER = 132;
    private const int YY_CLASS_BOL = 133;
    private const int YY_CLASS_EOF = 134;
    private const int YY_CLASS_COUNT = 135;

    private const string YY_LETTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";
    private const string YY_DIGITS = "0123456789";
    private const string YY_HEX_DIGITS = "0123456789ABCDEFabcdef";
    private const string YY_SPACES = " \t\u000B\u000C";
    private const string YY_REAL_SUFFIXES = "FfDdMm";

    /// <summary>
    /// Scanner states. A state that accepts has the number of the action in _locateToken that
    /// makes its token (6 identifier or keyword, 40 string, ...); the states below accept nothing
    /// and take numbers no action uses. The three line-start states accept the empty text, and
    /// their actions make no token.
    /// </summary>
    private const int YY_STATE_INITIAL = 215;
    private const int YY_STATE_WAITNL = 216;
    private const int YY_STATE_PPSTATE = 217;
    private const int YY_STATE_INITIAL_BOL = 212;
    private const int YY_STATE_WAITNL_BOL = 213;
    private const int YY_STATE_PPSTATE_BOL = 214;
    private const int YY_STATE_IDENT_ESCAPE = 218;
    private const int YY_STATE_UNICODE4 = 219;
    private const int YY_STATE_UNICODE8 = 223;
    private const int YY_STATE_STRING_ESCAPE = 233;
    private const int YY_STATE_CHAR_ESCAPE = 235;
    private const int YY_STATE_DOT_FRACTION = 236;
    private const int YY_STATE_EXPONENT = 237;
    private const int YY_STATE_HEX_PREFIX = 238;
    private const int YY_STATE_EXPONENT_SIGN = 239;
    private const int YY_STATE_HASH_SPACE = 242;
    private const int YY_STATE_DIRECTIVE_NAME = 243;
    private const int YY_STATE_COUNT = 300;

    private const int YY_STATE_CR = 2;
    private const int YY_STATE_IDENTIFIER = 6;
    private const int YY_STATE_WHITE_SPACE = 8;
    private const int YY_STATE_NEW_LINE = 32;
    private const int YY_STATE_LINE_COMMENT = 33;
    private const int YY_STATE_BAD_CHARACTER = 37;
    private const int YY_STATE_BAD_DIRECTIVE = 39;
    private const int YY_STATE_HASH = 65;
    private const int YY_STATE_PP_SYMBOL = 78;

    /// <summary>
    /// Fills the keyword table and the scanner tables once, before the first scanner is made.
    /// </summary>
    static CSharpLexerGenerated()
    {
      FillKeywords();
      FillTables();
    }

    private static void AddKeyword(string text, short tokenType)
    {
      keywords[text] = tokenType;
      ourTokenTypeToText[tokenType] = text;
    }

    private static void FillKeywords()
    {
      keywords = new Hashtable();
      ourTokenTypeToText = new string[CSharpTokenType.PP_END + 1];
      AddKeyword("abstract",   CSharpTokenType.ABSTRACT_KEYWORD);
      AddKeyword("as",         CSharpTokenType.AS_KEYWORD);
      AddKeyword("base",       CSharpTokenType.BASE_KEYWORD);
      AddKeyword("bool",       CSharpTokenType.BOOL_KEYWORD);
      AddKeyword("break",      CSharpTokenType.BREAK_KEYWORD);
      AddKeyword("byte",       CSharpTokenType.BYTE_KEYWORD);
      AddKeyword("case",       CSharpTokenType.CASE_KEYWORD);
      AddKeyword("catch",      CSharpTokenType.CATCH_KEYWORD);
      AddKeyword("char",       CSharpTokenType.CHAR_KEYWORD);
      AddKeyword("checked",    CSharpTokenType.CHECKED_KEYWORD);
      AddKeyword("class",      CSharpTokenType.CLASS_KEYWORD);
      AddKeyword("const",      CSharpTokenType.CONST_KEYWORD);
      AddKeyword("continue",   CSharpTokenType.CONTINUE_KEYWORD);
      AddKeyword("decimal",    CSharpTokenType.DECIMAL_KEYWORD);
      AddKeyword("default",    CSharpTokenType.DEFAULT_KEYWORD);
      AddKeyword("delegate",   CSharpTokenType.DELEGATE_KEYWORD);
      AddKeyword("do",         CSharpTokenType.DO_KEYWORD);
      AddKeyword("double",     CSharpTokenType.DOUBLE_KEYWORD);
      AddKeyword("else",       CSharpTokenType.ELSE_KEYWORD);
      AddKeyword("enum",       CSharpTokenType.ENUM_KEYWORD);
      AddKeyword("event",      CSharpTokenType.EVENT_KEYWORD);
      AddKeyword("explicit",   CSharpTokenType.EXPLICIT_KEYWORD);
      AddKeyword("extern",     CSharpTokenType.EXTERN_KEYWORD);
      AddKeyword("false",      CSharpTokenType.FALSE_KEYWORD);
      AddKeyword("finally",    CSharpTokenType.FINALLY_KEYWORD);
      AddKeyword("fixed",      CSharpTokenType.FIXED_KEYWORD);
      AddKeyword("float",      CSharpTokenType.FLOAT_KEYWORD);
      AddKeyword("for",        CSharpTokenType.FOR_KEYWORD);
      AddKeyword("foreach",    CSharpTokenType.FOREACH_KEYWORD);
      AddKeyword("goto",       CSharpTokenType.GOTO_KEYWORD);
      AddKeyword("if",         CSharpTokenType.IF_KEYWORD);
      AddKeyword("implicit",   CSharpTokenType.IMPLICIT_KEYWORD);
      AddKeyword("in",         CSharpTokenType.IN_KEYWORD);
      AddKeyword("int",        CSharpTokenType.INT_KEYWORD);
      AddKeyword("interface",  CSharpTokenType.INTERFACE_KEYWORD);
      AddKeyword("internal",   CSharpTokenType.INTERNAL_KEYWORD);
      AddKeyword("is",         CSharpTokenType.IS_KEYWORD);
      AddKeyword("lock",       CSharpTokenType.LOCK_KEYWORD);
      AddKeyword("long",       CSharpTokenType.LONG_KEYWORD);
      AddKeyword("namespace",  CSharpTokenType.NAMESPACE_KEYWORD);
      AddKeyword("new",        CSharpTokenType.NEW_KEYWORD);
      AddKeyword("null",       CSharpTokenType.NULL_KEYWORD);
      AddKeyword("object",     CSharpTokenType.OBJECT_KEYWORD);
      AddKeyword("operator",   CSharpTokenType.OPERATOR_KEYWORD);
      AddKeyword("out",        CSharpTokenType.OUT_KEYWORD);
      AddKeyword("override",   CSharpTokenType.OVERRIDE_KEYWORD);
      AddKeyword("params",     CSharpTokenType.PARAMS_KEYWORD);
      AddKeyword("private",    CSharpTokenType.PRIVATE_KEYWORD);
      AddKeyword("protected",  CSharpTokenType.PROTECTED_KEYWORD);
      AddKeyword("public",     CSharpTokenType.PUBLIC_KEYWORD);
      AddKeyword("readonly",   CSharpTokenType.READONLY_KEYWORD);
      AddKeyword("ref",        CSharpTokenType.REF_KEYWORD);
      AddKeyword("return",     CSharpTokenType.RETURN_KEYWORD);
      AddKeyword("sbyte",      CSharpTokenType.SBYTE_KEYWORD);
      AddKeyword("sealed",     CSharpTokenType.SEALED_KEYWORD);
      AddKeyword("short",      CSharpTokenType.SHORT_KEYWORD);
      AddKeyword("sizeof",     CSharpTokenType.SIZEOF_KEYWORD);
      AddKeyword("stackalloc", CSharpTokenType.STACKALLOC_KEYWORD);
      AddKeyword("static",     CSharpTokenType.STATIC_KEYWORD);
      AddKeyword("string",     CSharpTokenType.STRING_KEYWORD);
      AddKeyword("struct",     CSharpTokenType.STRUCT_KEYWORD);
      AddKeyword("switch",     CSharpTokenType.SWITCH_KEYWORD);
      AddKeyword("this",       CSharpTokenType.THIS_KEYWORD);
      AddKeyword("throw",      CSharpTokenType.THROW_KEYWORD);
      AddKeyword("true",       CSharpTokenType.TRUE_KEYWORD);
      AddKeyword("try",        CSharpTokenType.TRY_KEYWORD);
      AddKeyword("typeof",     CSharpTokenType.TYPEOF_KEYWORD);
      AddKeyword("uint",       CSharpTokenType.UINT_KEYWORD);
      AddKeyword("ulong",      CSharpTokenType.ULONG_KEYWORD);
      AddKeyword("unchecked",  CSharpTokenType.UNCHECKED_KEYWORD);
      AddKeyword("unsafe",     CSharpTokenType.UNSAFE_KEYWORD);
      AddKeyword("ushort",     CSharpTokenType.USHORT_KEYWORD);
      AddKeyword("using",      CSharpTokenType.USING_KEYWORD);
      AddKeyword("virtual",    CSharpTokenType.VIRTUAL_KEYWORD);
      AddKeyword("void",       CSharpTokenType.VOID_KEYWORD);
      AddKeyword("volatile",   CSharpTokenType.VOLATILE_KEYWORD);
      AddKeyword("while",      CSharpTokenType.WHILE_KEYWORD);
    }

    private static int CharClass(char c)
    {
      if (c < 128)
        return c;
      if (c == '\u0085' || c == '\u2028' || c == '\u2029')
        return YY_CLASS_NEW_LINE;
      switch (Char.GetUnicodeCategory(c))
      {
        case UnicodeCategory.UppercaseLetter:
        case UnicodeCategory.LowercaseLetter:
        case UnicodeCategory.TitlecaseLetter:
        case UnicodeCategory.ModifierLetter:
        case UnicodeCategory.OtherLetter:
        case UnicodeCategory.LetterNumber:
          return YY_CLASS_LETTER;
        case UnicodeCategory.DecimalDigitNumber:
        case UnicodeCategory.ConnectorPunctuation:
        case UnicodeCategory.NonSpacingMark:
        case UnicodeCategory.SpacingCombiningMark:
        case UnicodeCategory.Format:
          return YY_CLASS_IDENT_PART;
        case UnicodeCategory.SpaceSeparator:
          return YY_CLASS_SPACE;
      }
      return YY_CLASS_OTHER;
    }

    private static void Edge(int from, string chars, int to)
    {
      for (int i = 0; i < chars.Length; i++)
        yy_nxt[from, chars[i]] = to;
    }

    /// <summary>
    /// Every character of the text, not the line-start and end marks.
    /// </summary>
    private static void EdgeAll(int from, int to)
    {
      for (int c = 0; c < YY_CLASS_BOL; c++)
        yy_nxt[from, c] = to;
    }

    private static void EdgeSpaces(int from, int to)
    {
      Edge(from, YY_SPACES, to);
      yy_nxt[from, YY_CLASS_SPACE] = to;
    }

    private static void EdgeLineBreaks(int from, int to)
    {
      Edge(from, "\r\n", to);
      yy_nxt[from, YY_CLASS_NEW_LINE] = to;
    }

    private static void EdgeIdentStart(int from, int to)
    {
      Edge(from, YY_LETTERS, to);
      yy_nxt[from, YY_CLASS_LETTER] = to;
    }

    private static void EdgeIdentPart(int from, int to)
    {
      EdgeIdentStart(from, to);
      Edge(from, YY_DIGITS, to);
      yy_nxt[from, YY_CLASS_IDENT_PART] = to;
    }

    private static void CopyEdges(int from, int to)
    {
      for (int c = 0; c < YY_CLASS_COUNT; c++)
        yy_nxt[to, c] = yy_nxt[from, c];
    }

    /// <summary>
    /// White space and line breaks read the same in every lexical state; a line break always
    /// returns to YYINITIAL.
    /// </summary>
    private static void EdgeWhiteSpace(int start)
    {
      EdgeSpaces(start, YY_STATE_WHITE_SPACE);
      Edge(start, "\r", YY_STATE_CR);
      Edge(start, "\n", YY_STATE_NEW_LINE);
      yy_nxt[start, YY_CLASS_NEW_LINE] = YY_STATE_NEW_LINE;
    }

    /// <summary>
    /// Body of a character or string literal: no line break inside, a backslash escapes the next
    /// character, the quote ends it.
    /// </summary>
    private static void LiteralBody(int from, string quote, int body, int escape, int end)
    {
      EdgeAll(from, body);
      EdgeLineBreaks(from, YY_F);
      Edge(from, "\\", escape);
      Edge(from, quote, end);
    }

    private static void NumberEdges(int from)
    {
      Edge(from, YY_DIGITS, 7);
      Edge(from, ".", YY_STATE_DOT_FRACTION);
      Edge(from, "eE", YY_STATE_EXPONENT);
      Edge(from, YY_REAL_SUFFIXES, 112);
      Edge(from, "uU", 93);
      Edge(from, "lL", 117);
    }

    /// <summary>
    /// Adds a directive name after '#'; a name that goes on with more identifier characters is an
    /// unknown directive.
    /// </summary>
    private static void Directive(string name, int accept, ref int freeState)
    {
      int state = YY_STATE_HASH;
      for (int i = 0; i < name.Length; i++)
      {
        int next = yy_nxt[state, name[i]];
        if (i == name.Length - 1)
          next = accept;
        else if (next == YY_STATE_BAD_DIRECTIVE)
          next = freeState++;
        if (next != yy_nxt[state, name[i]])
        {
          EdgeIdentPart(next, YY_STATE_BAD_DIRECTIVE);
          yy_nxt[state, name[i]] = next;
        }
        state = next;
      }
    }

    /// <summary>
    /// "true" and "false" in a directive; the states on the way accept the text read so far as a
    /// conditional symbol.
    /// </summary>
    private static void PreprocessorWord(string word, int[] states, int accept)
    {
      int state = YY_STATE_PPSTATE;
      for (int i = 0; i < word.Length; i++)
      {
        int next = i < states.Length ? states[i] : accept;
        EdgeIdentPart(next, YY_STATE_PP_SYMBOL);
        Edge(state, word.Substring(i, 1), next);
        state = next;
      }
    }

    private static void FillTables()
    {
      yy_error_string = new string[] { "Error: Internal Error.\n", "Error: Unmatched Input.\n" };
      yy_state_dtrans = new int[] { YY_STATE_INITIAL, YY_STATE_WAITNL, YY_STATE_PPSTATE };

      yy_cmap = new int[65536];
      for (int c = 0; c < yy_cmap.Length; c++)
        yy_cmap[c] = CharClass((char) c);
      yy_cmap[YY_BOL] = YY_CLASS_BOL;
      yy_cmap[YY_EOF] = YY_CLASS_EOF;

      yy_rmap = new int[YY_STATE_COUNT];
      yy_acpt = new int[YY_STATE_COUNT];
      yy_nxt = new int[YY_STATE_COUNT, YY_CLASS_COUNT];
      for (int s = 0; s < YY_STATE_COUNT; s++)
      {
        yy_rmap[s] = s;
        for (int c = 0; c < YY_CLASS_COUNT; c++)
          yy_nxt[s, c] = YY_F;
      }

      // YYINITIAL: C# text. Any character no rule takes is a bad character.
      int start = YY_STATE_INITIAL;
      EdgeAll(start, YY_STATE_BAD_CHARACTER);
      EdgeWhiteSpace(start);
      EdgeSpaces(YY_STATE_WHITE_SPACE, YY_STATE_WHITE_SPACE);
      Edge(YY_STATE_CR, "\n", YY_STATE_NEW_LINE);

      // Identifiers and keywords, with \uXXXX and \UXXXXXXXX escapes and the @ prefix.
      EdgeIdentStart(start, YY_STATE_IDENTIFIER);
      EdgeIdentPart(YY_STATE_IDENTIFIER, YY_STATE_IDENTIFIER);
      Edge(YY_STATE_IDENTIFIER, "\\", YY_STATE_IDENT_ESCAPE);
      Edge(start, "\\", 5);
      Edge(5, "u", YY_STATE_UNICODE4);
      Edge(5, "U", YY_STATE_UNICODE8);
      Edge(YY_STATE_IDENT_ESCAPE, "u", YY_STATE_UNICODE4);
      Edge(YY_STATE_IDENT_ESCAPE, "U", YY_STATE_UNICODE8);
      for (int i = 0; i < 4; i++)
        Edge(YY_STATE_UNICODE4 + i, YY_HEX_DIGITS, i == 3 ? YY_STATE_IDENTIFIER : YY_STATE_UNICODE4 + i + 1);
      for (int i = 0; i < 8; i++)
        Edge(YY_STATE_UNICODE8 + i, YY_HEX_DIGITS, i == 7 ? YY_STATE_IDENTIFIER : YY_STATE_UNICODE8 + i + 1);
      Edge(start, "@", 9);
      EdgeIdentStart(9, YY_STATE_IDENTIFIER);
      Edge(9, "\\", YY_STATE_IDENT_ESCAPE);

      // Strings, verbatim strings and characters. An unterminated one is a literal up to the end
      // of its line, or of the text for a verbatim string: the scanner never looks far past a
      // token's end, so an edit changes no token that ends well before it, as TokenBuffer's
      // relexing takes for granted.
      Edge(start, "\"", 90);
      LiteralBody(90, "\"", 90, YY_STATE_STRING_ESCAPE, 40);
      EdgeAll(YY_STATE_STRING_ESCAPE, 90);
      EdgeLineBreaks(YY_STATE_STRING_ESCAPE, YY_F);
      Edge(start, "'", 115);
      LiteralBody(115, "'", 115, YY_STATE_CHAR_ESCAPE, 58);
      EdgeAll(YY_STATE_CHAR_ESCAPE, 115);
      EdgeLineBreaks(YY_STATE_CHAR_ESCAPE, YY_F);
      // In a verbatim string a doubled quote stands for one.
      Edge(9, "\"", 108);
      EdgeAll(108, 108);
      Edge(108, "\"", 97);
      Edge(97, "\"", 108);

      // Numbers: decimal and hexadecimal integers with U/L suffixes, reals with fraction,
      // exponent or F/D/M suffix.
      Edge(start, "0", 124);
      Edge(start, "123456789", 7);
      NumberEdges(124);
      NumberEdges(7);
      Edge(124, "xX", YY_STATE_HEX_PREFIX);
      Edge(YY_STATE_HEX_PREFIX, YY_HEX_DIGITS, 121);
      Edge(121, YY_HEX_DIGITS, 121);
      Edge(121, "uU", 93);
      Edge(121, "lL", 117);
      Edge(93, "lL", 110);
      Edge(117, "uU", 110);
      Edge(start, ".", 10);
      Edge(10, YY_DIGITS, 96);
      Edge(YY_STATE_DOT_FRACTION, YY_DIGITS, 96);
      Edge(96, YY_DIGITS, 96);
      Edge(96, "eE", YY_STATE_EXPONENT);
      Edge(96, YY_REAL_SUFFIXES, 112);
      Edge(YY_STATE_EXPONENT, "+-", YY_STATE_EXPONENT_SIGN);
      Edge(YY_STATE_EXPONENT, YY_DIGITS, 38);
      Edge(YY_STATE_EXPONENT_SIGN, YY_DIGITS, 38);
      Edge(38, YY_DIGITS, 38);
      Edge(38, YY_REAL_SUFFIXES, 112);

      // Operators and punctuators.
      Edge(start, "{", 12);
      Edge(start, "}", 13);
      Edge(start, "[", 14);
      Edge(start, "]", 28);
      Edge(start, "(", 18);
      Edge(start, ")", 19);
      Edge(start, ",", 21);
      Edge(start, ":", 22);
      Edge(start, ";", 23);
      Edge(start, "?", 27);
      Edge(start, "~", 31);
      Edge(start, "!", 15);
      Edge(15, "=", 44);
      Edge(start, "%", 16);
      Edge(16, "=", 45);
      Edge(start, "&", 17);
      Edge(17, "&", 46);
      Edge(17, "=", 47);
      Edge(start, "+", 20);
      Edge(20, "+", 48);
      Edge(20, "=", 49);
      Edge(start, "-", 11);
      Edge(11, "-", 41);
      Edge(11, "=", 42);
      Edge(11, ">", 43);
      Edge(start, "*", 4);
      Edge(4, "=", 36);
      Edge(start, "<", 24);
      Edge(24, "<", 50);
      Edge(50, "=", 60);
      Edge(24, "=", 51);
      Edge(start, ">", 26);
      Edge(26, ">", 54);
      Edge(54, "=", 61);
      Edge(26, "=", 53);
      Edge(start, "=", 25);
      Edge(25, "=", 52);
      Edge(start, "^", 29);
      Edge(29, "=", 55);
      Edge(start, "|", 30);
      Edge(30, "=", 56);
      Edge(30, "|", 57);

      // Comments in YYINITIAL are taken by CSharpLexer.locateToken before the tables are read; a
      // line comment also ends a directive line.
      Edge(start, "/", 3);
      Edge(3, "=", 35);
      EdgeAll(YY_STATE_LINE_COMMENT, YY_STATE_LINE_COMMENT);
      EdgeLineBreaks(YY_STATE_LINE_COMMENT, YY_F);

      // Directives: '#', blanks, then the name. An unknown name is a bad directive and the rest
      // of its line is waited out (WAITNL); '#' alone is a bad character, and what follows it on
      // the line is lexed as a directive's rest.
      Edge(start, "#", YY_STATE_HASH);
      EdgeIdentStart(YY_STATE_HASH, YY_STATE_BAD_DIRECTIVE);
      EdgeIdentPart(YY_STATE_BAD_DIRECTIVE, YY_STATE_BAD_DIRECTIVE);
      int freeState = YY_STATE_DIRECTIVE_NAME;
      Directive("if", 59, ref freeState);
      Directive("elif", 63, ref freeState);
      Directive("else", 64, ref freeState);
      Directive("endif", 66, ref freeState);
      Directive("error", 67, ref freeState);
      Directive("undef", 68, ref freeState);
      Directive("line", 69, ref freeState);
      Directive("region", 70, ref freeState);
      Directive("define", 71, ref freeState);
      Directive("warning", 72, ref freeState);
      Directive("endregion", 73, ref freeState);
      Edge(YY_STATE_HASH, " \t", YY_STATE_HASH_SPACE);
      CopyEdges(YY_STATE_HASH, YY_STATE_HASH_SPACE);

      // WAITNL: the rest of an #error, #warning or bad directive line is one token.
      start = YY_STATE_WAITNL;
      EdgeAll(start, 74);
      EdgeWhiteSpace(start);
      EdgeAll(74, 74);
      EdgeLineBreaks(74, YY_F);

      // PPSTATE: the rest of a directive line, lexed as symbols and condition operators.
      start = YY_STATE_PPSTATE;
      EdgeAll(start, 77);
      EdgeWhiteSpace(start);
      EdgeIdentStart(start, YY_STATE_PP_SYMBOL);
      Edge(start, YY_DIGITS, YY_STATE_PP_SYMBOL);
      EdgeIdentPart(YY_STATE_PP_SYMBOL, YY_STATE_PP_SYMBOL);
      PreprocessorWord("true", new int[] { 107, 114, 187 }, 88);
      PreprocessorWord("false", new int[] { 196, 200, 203, 211 }, 89);
      Edge(start, "!", 80);
      Edge(80, "=", 84);
      Edge(start, "(", 81);
      Edge(start, ")", 82);
      Edge(start, "=", 103);
      Edge(103, "=", 86);
      Edge(start, "&", 106);
      Edge(106, "&", 85);
      Edge(start, "|", 113);
      Edge(113, "|", 87);
      Edge(start, "/", 118);
      Edge(118, "/", YY_STATE_LINE_COMMENT);

      // At the start of a line the scanner first reads the line-start mark; the state it goes to
      // goes on like the start state.
      CopyEdges(YY_STATE_INITIAL, YY_STATE_INITIAL_BOL);
      CopyEdges(YY_STATE_WAITNL, YY_STATE_WAITNL_BOL);
      CopyEdges(YY_STATE_PPSTATE, YY_STATE_PPSTATE_BOL);
      yy_nxt[YY_STATE_INITIAL, YY_CLASS_BOL] = YY_STATE_INITIAL_BOL;
      yy_nxt[YY_STATE_WAITNL, YY_CLASS_BOL] = YY_STATE_WAITNL_BOL;
      yy_nxt[YY_STATE_PPSTATE, YY_CLASS_BOL] = YY_STATE_PPSTATE_BOL;

      // The states that end a token accept; the start states and the states inside a token that
      // is not complete yet do not.
      for (int s = 2; s <= 74; s++)
        yy_acpt[s] = YY_NO_ANCHOR;
      int[] accepting = { 77, 78, 80, 81, 82, 84, 85, 86, 87, 88, 89, 90, 93, 96, 97, 103, 106, 107, 108, 110,
                          112, 113, 114, 115, 117, 118, 121, 124, 187, 196, 200, 203, 211, 212, 213, 214 };
      for (int i = 0; i < accepting.Length; i++)
        yy_acpt[accepting[i]] = YY_NO_ANCHOR;
    }
  }
}
