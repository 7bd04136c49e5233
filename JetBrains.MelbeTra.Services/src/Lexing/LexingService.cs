/*
 * Static helpers over C# token codes and lexers: trimming spaces and tabs, testing whether a
 * string lexes as one identifier, turning a code into display text, peeking ahead in a lexer and
 * reading the current token's text. GetTokenReprByTokenType tries, in order, the generated lexer's
 * keyword table, its own operator and directive switch, and a field name, caching the result per
 * code. TokenUtil relies on both the representation lookup and LookaheadToken to choose token
 * separators.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Lexing
{
  public class LexingService
  {
    /// <summary>
    /// Only space and tab count here, so the trims keep line breaks: TrimWhitespace("\t a \n")
    /// yields "a \n".
    /// </summary>
    public static readonly char[] CSHARP_WHITESPACE = { ' ', '\t' };

    public static string TrimWhitespace(string s)
    {
      return s.Trim(CSHARP_WHITESPACE);
    }

    public static string TrimWhitespaceStart(string s)
    {
      return s.TrimStart(CSHARP_WHITESPACE);
    }

    
    public static string TrimWhitespaceEnd(string s)
    {
      return s.TrimEnd(CSHARP_WHITESPACE);
    }
    

    public static bool IsCSharpIdentifier(string s)
    {
      // A null s throws here, before the try, so only failures inside the lexer are turned into
      // false.
      ILexer lexer = LanguageService.GetLanguageService(LanguageType.CSHARP).CreateLexer(s.ToCharArray());
      try
      {
        lexer.Start();
        // True only when the first token is an identifier that runs to the end: "foo" gives
        // IDENTIFIER ending at 3, equal to its length, while "foo bar" ends its first token at 3,
        // not 7, and gives false.
        if ( lexer.TokenType == CSharpTokenType.IDENTIFIER
             && lexer.TokenEnd == s.Length )
          return true;
        return false;
      }
      catch
      {
        return false;
      }
    }

    public static string GetKeywordTextByTokenType(short tokenType)
    {
      if (CSharpTokenType.CSHARP_TOKEN_FIRST <= tokenType && tokenType <= CSharpTokenType.PP_END)
        return CSharpLexerGenerated.GetKeywordTextByTokenType(tokenType);
      else
        return null;
    }

    /// <summary>
    /// One slot for each C# code from 0 to 161 (PP_END + 1 entries); a C# code outside that range
    /// cannot index it, and slots stay null until first computed.
    /// </summary>
    private static string[] ourTokenReprCache = new string[CSharpTokenType.PP_END + 1];
    public static string GetTokenReprByTokenType(short tokenType)
    {
      // A token of another language is written as its language service writes it.
      TokenNodeType nodeType = tokenType;
      if (nodeType != null && nodeType.LanguageType != JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP)
      {
        Psi.LanguageService service = Psi.LanguageService.GetLanguageService(nodeType.LanguageType);
        // When the service is missing or returns null, the kind's own ToString is used; results
        // for other languages bypass the cache below.
        string repr = service == null ? null : service.GetTokenReprByTokenType(nodeType);
        return repr == null ? nodeType.ToString() : repr;
      }
      // Each C# code is computed once; a code with no text at all is stored as an empty string, so
      // it is not looked up again.
      if (ourTokenReprCache[tokenType] == null)
      {
        string text = GetKeywordTextByTokenType(tokenType);
        if (text == null)
        {
          switch (tokenType)
          { 
            case CSharpTokenType.LPARENTH     : text = "(";  break;
            case CSharpTokenType.RPARENTH     : text = ")";  break;
            case CSharpTokenType.LBRACE       : text = "{";  break;
            case CSharpTokenType.RBRACE       : text = "}";  break;
            case CSharpTokenType.LBRACKET     : text = "[";  break;
            case CSharpTokenType.RBRACKET     : text = "]";  break;
            case CSharpTokenType.SEMICOLON    : text = ";";  break;
            case CSharpTokenType.COMMA        : text = ",";  break;
            case CSharpTokenType.DOT          : text = ".";  break;
            case CSharpTokenType.EQ           : text = "=";  break;
            case CSharpTokenType.GT           : text = ">";  break;
            case CSharpTokenType.LT           : text = "<";  break;
            case CSharpTokenType.EXCL         : text = "!";  break;
            case CSharpTokenType.TILDE        : text = "~";  break;
            case CSharpTokenType.QUEST        : text = "?";  break;
            case CSharpTokenType.COLON        : text = ":";  break;
            case CSharpTokenType.PLUS         : text = "+";  break;
            case CSharpTokenType.MINUS        : text = "-";  break;
            case CSharpTokenType.ASTERISK     : text = "*";  break;
            case CSharpTokenType.DIV          : text = "/";  break;
            case CSharpTokenType.AND          : text = "&";  break;
            case CSharpTokenType.OR           : text = "|";  break;
            case CSharpTokenType.XOR          : text = "^";  break;
            case CSharpTokenType.PERC         : text = "%";  break;
            case CSharpTokenType.EQEQ         : text = "=="; break;
            case CSharpTokenType.LE           : text = "<="; break;
            case CSharpTokenType.GE           : text = ">="; break;
            case CSharpTokenType.NE           : text = "!="; break;
            case CSharpTokenType.ANDAND       : text = "&&"; break;
            case CSharpTokenType.OROR         : text = "||"; break;
            case CSharpTokenType.PLUSPLUS     : text = "++"; break;
            case CSharpTokenType.MINUSMINUS   : text = "--"; break;
            case CSharpTokenType.LTLT         : text = "<<"; break;
            case CSharpTokenType.GTGT         : text = ">>"; break;

            case CSharpTokenType.PLUSEQ       : text = "+="; break;
            case CSharpTokenType.MINUSEQ      : text = "-="; break;
            case CSharpTokenType.ASTERISKEQ   : text = "*="; break;
            case CSharpTokenType.DIVEQ        : text = "/="; break;
            case CSharpTokenType.ANDEQ        : text = "&="; break;
            case CSharpTokenType.OREQ         : text = "|="; break;
            case CSharpTokenType.XOREQ        : text = "^="; break;
            case CSharpTokenType.PERCEQ       : text = "%="; break;
            case CSharpTokenType.LTLTEQ       : text = "<<="; break;
            case CSharpTokenType.GTGTEQ       : text = ">>="; break;

            case CSharpTokenType.ARROW        : text = "->"; break;

            case CSharpTokenType.PP_DEFINE_DECLARATION  : text = "#define";   break;
            case CSharpTokenType.PP_UNDEF_DECLARATION   : text = "#undef";    break;
            case CSharpTokenType.PP_IF_SECTION      : text =  "#if";    break;
            case CSharpTokenType.PP_ELIF_SECTION    : text =  "#elif";    break;
            case CSharpTokenType.PP_ELSE_SECTION    : text =  "#else";    break;
            case CSharpTokenType.PP_ENDIF           : text =  "#endif";    break;
            case CSharpTokenType.PP_ERROR_DIAGNOSTIC    : text =  "#error";    break;
            case CSharpTokenType.PP_WARNING_DIAGNOSTIC  : text =  "#warning";    break;
            case CSharpTokenType.PP_START_REGION        : text =  "#region";    break;
            case CSharpTokenType.PP_END_REGION          : text =  "#endregion";    break;
            case CSharpTokenType.PP_LINE            : text =  "#line";    break;

            case CSharpTokenType.PP_OR        : text = "||"; break;
            case CSharpTokenType.PP_AND       : text = "&&"; break;
            case CSharpTokenType.PP_EQU       : text = "=="; break;
            case CSharpTokenType.PP_NEQ       : text = "!="; break;
            case CSharpTokenType.PP_NOT       : text = "!";  break;
            case CSharpTokenType.PP_TRUE      : text = "true"; break;
            case CSharpTokenType.PP_FALSE     : text = "false"; break;
            case CSharpTokenType.PP_LPAR      : text = "(";  break;
            case CSharpTokenType.PP_RPAR      : text = ")";  break;
          }
        }
        // Last fallback: the name of a public static CSharpTokenType field with this value, from
        // reflection.
        if (text == null) 
          text = TokenUtil.ToString(typeof(CSharpTokenType), tokenType);

        ourTokenReprCache[tokenType] = text == null ? "" : text;
      }
      return ourTokenReprCache[tokenType];
    }

    public static short LookaheadToken(ILexer lexer, int k)
    {
      // A negative k gives -1, and k of 0 gives the current token without touching state. For k of
      // 2 the lexer advances twice, the type there is read, and the saved state is restored, so
      // the caller's position does not move. When the lexer is a FilteringLexer, its Advance skips
      // hidden tokens, so they are not counted.
      if (k < 0) return -1;
      if (k == 0) return lexer.TokenType;
      object pos = lexer.SaveState();
      while (k-- != 0) lexer.Advance();
      short type = lexer.TokenType;
      lexer.RestoreState(pos);
      return type;
    }

    public static string GetCurrTokenText(ILexer lexer)
    {
      // Copies TokenEnd - TokenStart characters from the buffer: a token spanning 4 to 7 yields
      // three characters.
      int tokenStart = lexer.TokenStart;
      return new string(lexer.Buffer, tokenStart, (lexer.TokenEnd - tokenStart));
    }
  }
}
