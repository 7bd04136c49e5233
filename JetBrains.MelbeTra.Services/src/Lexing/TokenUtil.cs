/*
 * Names token codes by reflection and decides what text must separate two adjacent tokens so they
 * lex back as written. A static constructor presets a 162 by 162 table for whitespace, newlines
 * and comments; GetSeparatorBetween fills other pairs on first use by lexing joined sample texts
 * from GetTokenText.
 */
using System;
using System.Reflection;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing
{
  public abstract class TokenUtil
  {
    public static string ToString(Type tokenTypeClass, short type)
    {
      // Returns the first public static field whose value is this code; fields whose value is not
      // a short throw on the cast and are logged and skipped, and no match yields "<!ERROR!>".
      FieldInfo[] fields = tokenTypeClass.GetFields();
      foreach (FieldInfo field in fields)
      {
        try
        {
          if ((short)field.GetValue(null) == type && 
            (field.Attributes & (FieldAttributes.Static | FieldAttributes.Public)) == (FieldAttributes.Static | FieldAttributes.Public))
            return field.Name;
        }
        catch(Exception e)
        {
          Logger.LogException(e);
        }
      }
      return "<!ERROR!>";
    }

    private enum SeparatorType {NOT_COMPUTED, NONE, SPACE, LINE};
    private static SeparatorType[,] ourGlueTable = new SeparatorType[TokenTypeLinks.TOKEN_LAST+1, TokenTypeLinks.TOKEN_LAST+1];
    /// <summary>
    /// Sample text for kinds with no fixed spelling, such as "A" for identifiers; others use
    /// LexingService's representation.
    /// </summary>
    private static string GetTokenText(short type)
    {
      switch (type)
      {
        case CSharpTokenType.WHITE_SPACE             : return " ";
        case CSharpTokenType.NEW_LINE                : return "\r\n";
        case CSharpTokenType.END_OF_LINE_COMMENT     : return "//\r\n";        
        case CSharpTokenType.C_STYLE_COMMENT         : return "/**/";

        case CSharpTokenType.IDENTIFIER              : return "A";

        case CSharpTokenType.INTEGER_LITERAL         : return "0";
        case CSharpTokenType.FLOAT_LITERAL         : return "0.0";
        case CSharpTokenType.CHARACTER_LITERAL       : return "' '";
        case CSharpTokenType.STRING_LITERAL          : return "\"\"";
      }
      return LexingService.GetTokenReprByTokenType(type);
    }
    
    static TokenUtil()
    {
      for(int i = TokenTypeLinks.TOKEN_BEFORE_FIRST; i <= TokenTypeLinks.TOKEN_LAST; ++i)
        for(int j = TokenTypeLinks.TOKEN_BEFORE_FIRST; j <= TokenTypeLinks.TOKEN_LAST; ++j) 
        {
          ourGlueTable[i, j] = SeparatorType.NOT_COMPUTED;
          // Whitespace, newlines and a leading C-style comment never need a separator; a following
          // comment is left to the lexing test, as a slash before it would join its opening.
          if (i == CSharpTokenType.WHITE_SPACE || j == CSharpTokenType.WHITE_SPACE || 
            i == CSharpTokenType.NEW_LINE || j == CSharpTokenType.NEW_LINE || 
            i == CSharpTokenType.C_STYLE_COMMENT) 
            ourGlueTable[i, j] = SeparatorType.NONE;
          // A line comment runs to the line end, so anything but a newline after it needs a line
          // break.
          if (i == CSharpTokenType.END_OF_LINE_COMMENT)
            if (j == CSharpTokenType.NEW_LINE)
              ourGlueTable[i, j] = SeparatorType.NONE;
            else
              ourGlueTable[i, j] = SeparatorType.LINE;
        }
    }

    
    public static string GetSeparatorBetween(short type1, short type2)
    {
      if (ourGlueTable[type1, type2] == SeparatorType.NOT_COMPUTED)
      {
        // The two samples are lexed back to back; if they read as type1 then type2, no separator
        // is needed, otherwise a space. Identifier then identifier gives "AA", a single token, so
        // a space is stored.
        CSharpLexer csharpLexer = new CSharpLexer((GetTokenText(type1) + GetTokenText(type2)).ToCharArray());
        if (csharpLexer.TokenType == type1 && LexingService.LookaheadToken(csharpLexer, 1) == type2)
          ourGlueTable[type1, type2] = SeparatorType.NONE;
        else
          ourGlueTable[type1, type2] = SeparatorType.SPACE;
      }
      switch (ourGlueTable[type1, type2])
      {
        case SeparatorType.NONE: return "";
        case SeparatorType.SPACE: return " ";
        case SeparatorType.LINE: return "\r\n";
        default: return "";
      }
    }
  }
}
