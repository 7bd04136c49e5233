/*
 * Assigns a short code to every C# token kind: trivia, identifiers and literals from 1, keywords
 * from 12 to 88, punctuators and operators from 89 to 134, a bad-character code, a chameleon code,
 * and preprocessor directives and expression tokens from 137 to 161. The ranges carry meaning.
 * IsKeyword and the KEYWORDS and PREPROCESSOR sets are built from first and last codes,
 * LexingService sizes its representation cache from PP_END, and TokenUtil sizes its separator
 * table from the last code 161, repeated in TokenTypeLinks. The static sets are filled by the
 * private Codes helper when the class initializes.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing
{
  public abstract class CSharpTokenType
  {
    /// <summary>
    /// Trivia codes 1 to 4; TokenUtil's static constructor gives whitespace, newlines and leading
    /// comments fixed separators instead of lexing samples for them.
    /// </summary>
    public const short WHITE_SPACE         = 1;
    public const short NEW_LINE            = 2;
    public const short END_OF_LINE_COMMENT = 3;
    public const short C_STYLE_COMMENT     = 4;

    /// <summary>
    /// LexingService.IsCSharpIdentifier accepts a string only when its first token has this code
    /// and ends at the string's end.
    /// </summary>
    public const short IDENTIFIER          = 5;

    /// <summary>
    /// Literal codes are not contiguous (6, 8, 10, 11), so LITERALS lists the four codes one by one
    /// rather than taking a range; 7 and 9 have no name in this class.
    /// </summary>
    public const short INTEGER_LITERAL     =  6;
    public const short FLOAT_LITERAL       =  8;
    public const short CHARACTER_LITERAL   = 10;
    public const short STRING_LITERAL      = 11;

    /// <summary>
    /// Keywords run in alphabetical order from 12 to 88 with no gaps, 77 codes in all; IsKeyword
    /// and KEYWORDS take every code between ABSTRACT_KEYWORD and WHILE_KEYWORD, so a keyword given
    /// a code outside that run would not count as one.
    /// </summary>
    public const short ABSTRACT_KEYWORD     = 12;
    public const short AS_KEYWORD           = 13;
    public const short BASE_KEYWORD         = 14;
    public const short BOOL_KEYWORD         = 15;
    public const short BREAK_KEYWORD        = 16;
    public const short BYTE_KEYWORD         = 17;
    public const short CASE_KEYWORD         = 18;
    public const short CATCH_KEYWORD        = 19;
    public const short CHAR_KEYWORD         = 20;
    public const short CHECKED_KEYWORD      = 21;
    public const short CLASS_KEYWORD        = 22;
    public const short CONST_KEYWORD        = 23;
    public const short CONTINUE_KEYWORD     = 24;
    public const short DECIMAL_KEYWORD      = 25;
    public const short DEFAULT_KEYWORD      = 26;
    public const short DELEGATE_KEYWORD     = 27;
    public const short DO_KEYWORD           = 28;
    public const short DOUBLE_KEYWORD       = 29;
    public const short ELSE_KEYWORD         = 30;
    public const short ENUM_KEYWORD         = 31;
    public const short EVENT_KEYWORD        = 32;
    public const short EXPLICIT_KEYWORD     = 33;
    public const short EXTERN_KEYWORD       = 34;
    public const short FALSE_KEYWORD        = 35;
    public const short FINALLY_KEYWORD      = 36;
    public const short FIXED_KEYWORD        = 37;
    public const short FLOAT_KEYWORD        = 38;
    public const short FOR_KEYWORD          = 39;
    public const short FOREACH_KEYWORD      = 40;
    public const short GOTO_KEYWORD         = 41;
    public const short IF_KEYWORD           = 42;
    public const short IMPLICIT_KEYWORD     = 43;
    public const short IN_KEYWORD           = 44;
    public const short INT_KEYWORD          = 45;
    public const short INTERFACE_KEYWORD    = 46;
    public const short INTERNAL_KEYWORD     = 47;
    public const short IS_KEYWORD           = 48;
    public const short LOCK_KEYWORD         = 49;
    public const short LONG_KEYWORD         = 50;
    public const short NAMESPACE_KEYWORD    = 51;
    public const short NEW_KEYWORD          = 52;
    public const short NULL_KEYWORD         = 53;
    public const short OBJECT_KEYWORD       = 54;
    public const short OPERATOR_KEYWORD     = 55;
    public const short OUT_KEYWORD          = 56;
    public const short OVERRIDE_KEYWORD     = 57;
    public const short PARAMS_KEYWORD       = 58;
    public const short PRIVATE_KEYWORD      = 59;
    public const short PROTECTED_KEYWORD    = 60;
    public const short PUBLIC_KEYWORD       = 61;
    public const short READONLY_KEYWORD     = 62;
    public const short REF_KEYWORD          = 63;
    public const short RETURN_KEYWORD       = 64;
    public const short SBYTE_KEYWORD        = 65;
    public const short SEALED_KEYWORD       = 66;
    public const short SHORT_KEYWORD        = 67;
    public const short SIZEOF_KEYWORD       = 68;
    public const short STACKALLOC_KEYWORD   = 69;
    public const short STATIC_KEYWORD       = 70;
    public const short STRING_KEYWORD       = 71;
    public const short STRUCT_KEYWORD       = 72;
    public const short SWITCH_KEYWORD       = 73;
    public const short THIS_KEYWORD         = 74;
    public const short THROW_KEYWORD        = 75; 
    public const short TRUE_KEYWORD         = 76;
    public const short TRY_KEYWORD          = 77;
    public const short TYPEOF_KEYWORD       = 78;
    public const short UINT_KEYWORD         = 79;
    public const short ULONG_KEYWORD        = 80;
    public const short UNCHECKED_KEYWORD    = 81;
    public const short UNSAFE_KEYWORD       = 82;
    public const short USHORT_KEYWORD       = 83;
    public const short USING_KEYWORD        = 84;
    public const short VIRTUAL_KEYWORD      = 85;
    public const short VOID_KEYWORD         = 86;
    public const short VOLATILE_KEYWORD     = 87;
    public const short WHILE_KEYWORD        = 88;

    /// <summary>
    /// Codes 89 to 134 are punctuators and operators; LexingService.GetTokenReprByTokenType maps
    /// each to its literal text when the generated lexer gives none.
    /// </summary>
    public const short LPARENTH             =  89;
    public const short RPARENTH             =  90;
    public const short LBRACE               =  91;
    public const short RBRACE               =  92;
    public const short LBRACKET             =  93;
    public const short RBRACKET             =  94;
    public const short SEMICOLON            =  95;
    public const short COMMA                =  96;
    public const short DOT                  =  97;

    public const short EQ                   =  98;
    public const short GT                   =  99;
    public const short LT                   = 100;
    public const short EXCL                 = 101;

    public const short TILDE                = 102;
    public const short QUEST                = 103;
    public const short COLON                = 104;
    public const short PLUS                 = 105;
    public const short MINUS                = 106;
    public const short ASTERISK             = 107;
    public const short DIV                  = 108;
    public const short AND                  = 109;
    public const short OR                   = 110;
    public const short XOR                  = 111;    
    public const short PERC                 = 112;

    public const short EQEQ                 = 113;
    public const short LE                   = 114;
    public const short GE                   = 115;
    public const short NE                   = 116;
    public const short ANDAND               = 117;
    public const short OROR                 = 118;
    public const short PLUSPLUS             = 119;
    public const short MINUSMINUS           = 120;
    public const short LTLT                 = 121;
    /// <summary>
    /// Code 123 is skipped between GTGT and PLUSEQ; the parser reads C# 2.0's contextual "partial"
    /// as it (ContextualKeywordLexer.PARTIAL_KEYWORD).
    /// </summary>
    public const short GTGT                 = 122;

    public const short PLUSEQ               = 124;
    public const short MINUSEQ              = 125;
    public const short ASTERISKEQ           = 126;
    public const short DIVEQ                = 127;
    public const short ANDEQ                = 128;
    public const short OREQ                 = 129;
    public const short XOREQ                = 130;
    public const short PERCEQ               = 131;
    public const short LTLTEQ               = 132;
    public const short GTGTEQ               = 133;

    public const short ARROW                = 134;
    
    /// <summary>
    /// LexingService's switch has no case for code 135, so unless the generated lexer supplies
    /// text, its representation falls back to a field name through TokenUtil.ToString.
    /// </summary>
    public const short BAD_CHARACTER        = 135;

    // The names SmartBracketInsert and the completion context give the same tokens
    public const short WHITESPACE           = WHITE_SPACE;
    /// <summary>
    /// These aliases share their values with fields above, so TokenUtil.ToString, which returns the
    /// first public static field it finds with a matching value, can report either name for such a
    /// code.
    /// </summary>
    public const short CHARACTER            = CHARACTER_LITERAL;
    public const short STRING               = STRING_LITERAL;
    public const short L_PAREN              = LPARENTH;
    public const short R_PAREN              = RPARENTH;
    public const short L_BRACE              = LBRACE;
    public const short R_BRACE              = RBRACE;
    public const short L_BRACKET            = LBRACKET;
    public const short R_BRACKET            = RBRACKET;

    public const short CHAMELEON            = 136;

    /// <summary>
    /// PP_START shares code 137 with PP_DEFINE_DECLARATION, so PREPROCESSOR starts at the first
    /// directive; directives run 137 to 147, and PreprocessorState opens a tree element for each.
    /// </summary>
    public const short PP_START          = 137;
    public const short PP_DEFINE_DECLARATION = 137;
    public const short PP_UNDEF_DECLARATION  = 138;
    public const short PP_IF_SECTION     = 139;
    public const short PP_ELIF_SECTION   = 140;
    public const short PP_ELSE_SECTION   = 141;
    public const short PP_ENDIF          = 142;
    public const short PP_ERROR_DIAGNOSTIC   = 143;
    public const short PP_WARNING_DIAGNOSTIC = 144;
    public const short PP_START_REGION       = 145;
    public const short PP_END_REGION         = 146;
    public const short PP_LINE           = 147;

    /// <summary>
    /// Expression tokens of #if and #elif lines, which PreprocessorState queues and its PPState
    /// evaluates; code 148 has no name in this class.
    /// </summary>
    public const short PP_BAD_CHARACTER  = 149;
    public const short PP_OR             = 150;
    public const short PP_AND            = 151;
    public const short PP_EQU            = 152;
    public const short PP_NEQ            = 153;
    public const short PP_NOT            = 154;
    public const short PP_TRUE           = 155;
    public const short PP_FALSE          = 156;
    public const short PP_LPAR           = 157;
    public const short PP_RPAR           = 158;
    public const short PP_CONDITIONAL_SYMBOL = 159;
    public const short PP_SKIPPED_LINE   = 160;
    public const short PP_BAD_DIRECTIVE  = 161;

    /// <summary>
    /// PP_END equals PP_BAD_DIRECTIVE, so PREPROCESSOR covers 137 to 161 inclusive (25 codes), and
    /// LexingService's cache has PP_END + 1 = 162 slots.
    /// </summary>
    public const short PP_END            = 161;

    /// <summary>
    /// LexingService.GetKeywordTextByTokenType asks the generated lexer only for codes from
    /// CSHARP_TOKEN_FIRST to PP_END.
    /// </summary>
    public const short CSHARP_TOKEN_FIRST   = 1;
    public const short CSHARP_TOKEN_LAST    = 161;

    public static bool IsKeyword(short tokenType)
    {
      // A plain range test: IsKeyword(45), INT_KEYWORD, is true, while IsKeyword(89), LPARENTH,
      // and IsKeyword(11), STRING_LITERAL, are false.
      return ABSTRACT_KEYWORD <= tokenType && tokenType <= WHILE_KEYWORD;
    }

    /// <summary>
    /// The keywords, the literals and the preprocessor directives as sets of kinds, each asked by a
    /// token's code.
    /// </summary>
    public static readonly NodeTypeSet KEYWORDS = Codes(ABSTRACT_KEYWORD, WHILE_KEYWORD);
    public static readonly NodeTypeSet LITERALS = new NodeTypeSet(NodeType.Get(INTEGER_LITERAL), NodeType.Get(FLOAT_LITERAL),
                                                                  NodeType.Get(CHARACTER_LITERAL), NodeType.Get(STRING_LITERAL));
    public static readonly NodeTypeSet PREPROCESSOR = Codes(PP_START, PP_END);

    private static NodeTypeSet Codes(short first, short last)
    {
      // Allocates last - first + 1 slots and fills slot code - first with that code's node kind:
      // Codes(12, 88) yields 77 entries, with slot 0 for ABSTRACT_KEYWORD and slot 76 for
      // WHILE_KEYWORD. Both bounds are inclusive; last equal to first - 1 gives an empty set, and
      // a lower last gives a negative length, which throws on allocation.
      NodeType[] types = new NodeType[last - first + 1];
      for (short code = first; code <= last; code++)
        types[code - first] = NodeType.Get(code);
      return new NodeTypeSet(types);
    }
  }
}
