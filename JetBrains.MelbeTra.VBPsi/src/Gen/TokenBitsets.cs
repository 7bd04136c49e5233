using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  /// <summary>
  /// The token sets the parser's rules test: the tokens that can start a construct, and the
  /// tokens that may follow one. Each set is named by its number in the rules.
  /// </summary>
  internal sealed class TokenBitsets
  {
    private TokenBitsets()
    {
    }

    /// <summary>Modifiers (parseModifier).</summary>
    public static readonly NodeTypeSet TokenBitset_0 = new NodeTypeSet(
      TokenType.PUBLIC_KEYWORD, TokenType.PRIVATE_KEYWORD, TokenType.PROTECTED_KEYWORD, TokenType.FRIEND_KEYWORD,
      TokenType.SHADOWS_KEYWORD, TokenType.SHARED_KEYWORD, TokenType.MUSTINHERIT_KEYWORD, TokenType.NOTINHERITABLE_KEYWORD,
      TokenType.READONLY_KEYWORD, TokenType.OVERRIDABLE_KEYWORD, TokenType.NOTOVERRIDABLE_KEYWORD, TokenType.MUSTOVERRIDE_KEYWORD,
      TokenType.OVERRIDES_KEYWORD, TokenType.OVERLOADS_KEYWORD, TokenType.DEFAULT_KEYWORD, TokenType.WRITEONLY_KEYWORD,
      TokenType.PARTIAL_KEYWORD, TokenType.CUSTOM_KEYWORD, TokenType.WITHEVENTS_KEYWORD, TokenType.DIM_KEYWORD,
      TokenType.WIDENING_KEYWORD, TokenType.NARROWING_KEYWORD);

    /// <summary>Integral type names.</summary>
    public static readonly NodeTypeSet TokenBitset_21 = new NodeTypeSet(
      TokenType.BYTE_KEYWORD, TokenType.SBYTE_KEYWORD, TokenType.SHORT_KEYWORD, TokenType.USHORT_KEYWORD,
      TokenType.INTEGER_KEYWORD, TokenType.UINT_KEYWORD, TokenType.LONG_KEYWORD, TokenType.ULNG_KEYWORD);

    /// <summary>Primitive type names (all predefined types but Object).</summary>
    public static readonly NodeTypeSet TokenBitset_7 = Union(TokenBitset_21, new NodeTypeSet(
      TokenType.DOUBLE_KEYWORD, TokenType.SINGLE_KEYWORD, TokenType.DECIMAL_KEYWORD, TokenType.BOOLEAN_KEYWORD,
      TokenType.CHAR_KEYWORD, TokenType.DATE_KEYWORD, TokenType.STRING_KEYWORD));

    /// <summary>Predefined type names.</summary>
    public static readonly NodeTypeSet TokenBitset_12 = Union(TokenBitset_7, new NodeTypeSet(TokenType.OBJECT_KEYWORD));

    /// <summary>Conversion keywords of one operand (CInt and the like).</summary>
    public static readonly NodeTypeSet TokenBitset_10 = new NodeTypeSet(
      TokenType.CBOOL_KEYWORD, TokenType.CBYTE_KEYWORD, TokenType.CCHAR_KEYWORD, TokenType.CDATE_KEYWORD, TokenType.CDBL_KEYWORD,
      TokenType.CDEC_KEYWORD, TokenType.CINT_KEYWORD, TokenType.CLNG_KEYWORD, TokenType.COBJ_KEYWORD, TokenType.CSHORT_KEYWORD,
      TokenType.CSNG_KEYWORD, TokenType.CSTR_KEYWORD, TokenType.CSBYTE_KEYWORD, TokenType.CUSHORT_KEYWORD, TokenType.CUINT_KEYWORD,
      TokenType.CULNG_KEYWORD);

    /// <summary>Literals.</summary>
    private static readonly NodeTypeSet LITERALS = new NodeTypeSet(
      TokenType.INTEGER_LITERAL, TokenType.FLOATPOINT_LITERAL, TokenType.STRING_LITERAL, TokenType.CHAR_LITERAL,
      TokenType.DATE_LITERAL, TokenType.TRUE_KEYWORD, TokenType.FALSE_KEYWORD, TokenType.NOTHING_KEYWORD);

    /// <summary>Start of a primary expression.</summary>
    public static readonly NodeTypeSet TokenBitset_16 = Union(Union(TokenBitset_12, TokenBitset_10), Union(LITERALS, new NodeTypeSet(
      TokenType.IDENTIFIER, TokenType.DOT, TokenType.EXCL, TokenType.LPARENTH, TokenType.ME_KEYWORD, TokenType.MYBASE_KEYWORD,
      TokenType.MYCLASS_KEYWORD, TokenType.MY_KEYWORD, TokenType.GLOBAL_KEYWORD, TokenType.NEW_KEYWORD, TokenType.CTYPE_KEYWORD,
      TokenType.DIRECTCAST_KEYWORD, TokenType.TRYCAST_KEYWORD, TokenType.GETTYPE_KEYWORD, TokenType.ADDRESSOF_KEYWORD)));

    /// <summary>Start of an expression.</summary>
    public static readonly NodeTypeSet TokenBitset_3 = Union(TokenBitset_16, new NodeTypeSet(
      TokenType.NOT_KEYWORD, TokenType.MINUS, TokenType.PLUS, TokenType.TYPEOF_KEYWORD));

    /// <summary>Start of a variable initializer.</summary>
    public static readonly NodeTypeSet TokenBitset_4 = Union(TokenBitset_3, new NodeTypeSet(TokenType.LBRACE));

    /// <summary>Start of a statement.</summary>
    public static readonly NodeTypeSet TokenBitset_5 = Union(TokenBitset_16, new NodeTypeSet(
      TokenType.CONST_KEYWORD, TokenType.DIM_KEYWORD, TokenType.STATIC_KEYWORD, TokenType.WITH_KEYWORD, TokenType.USING_KEYWORD,
      TokenType.SYNCLOCK_KEYWORD, TokenType.RAISEEVENT_KEYWORD, TokenType.ADDHANDLER_KEYWORD, TokenType.REMOVEHANDLER_KEYWORD,
      TokenType.IF_KEYWORD, TokenType.SELECT_KEYWORD, TokenType.DO_KEYWORD, TokenType.FOR_KEYWORD, TokenType.WHILE_KEYWORD,
      TokenType.THROW_KEYWORD, TokenType.TRY_KEYWORD, TokenType.ERROR_KEYWORD, TokenType.ON_KEYWORD, TokenType.RESUME_KEYWORD,
      TokenType.CONTINUE_KEYWORD, TokenType.GOTO_KEYWORD, TokenType.EXIT_KEYWORD, TokenType.STOP_KEYWORD, TokenType.END_KEYWORD,
      TokenType.RETURN_KEYWORD, TokenType.REDIM_KEYWORD, TokenType.ERASE_KEYWORD, TokenType.CALL_KEYWORD, TokenType.INTEGER_LITERAL));

    /// <summary>Start of a body: a statement, or the separator before one.</summary>
    public static readonly NodeTypeSet TokenBitset_1 = Union(TokenBitset_5, new NodeTypeSet(TokenType.COLON));

    /// <summary>What may follow a block: the words that close or divide the construct holding it.</summary>
    public static readonly NodeTypeSet TokenBitset_6 = Union(JetBrains.MelbeTra.VB.Lexing.VBTokenType.COMPOUND_END_TOKEN, new NodeTypeSet(
      TokenType.LOOP_KEYWORD, TokenType.NEXT_KEYWORD, TokenType.ELSE_KEYWORD, TokenType.ELSEIF_KEYWORD, TokenType.CASE_KEYWORD,
      TokenType.CATCH_KEYWORD, TokenType.FINALLY_KEYWORD, TokenType.END_IF, JetBrains.MelbeTra.VB.Lexing.VBTokenType.WEND_KEYWORD));

    /// <summary>Comparison operators.</summary>
    public static readonly NodeTypeSet TokenBitset_15 = new NodeTypeSet(
      TokenType.EQ, TokenType.NE, TokenType.LT, TokenType.GT, TokenType.LE, TokenType.GE);

    /// <summary>Start of the relational form of a Case clause.</summary>
    public static readonly NodeTypeSet TokenBitset_8 = Union(TokenBitset_15, new NodeTypeSet(TokenType.IS_KEYWORD));

    /// <summary>Start of a Case clause.</summary>
    public static readonly NodeTypeSet TokenBitset_9 = Union(TokenBitset_8, TokenBitset_3);

    /// <summary>What may follow a declaration: the end of its line.</summary>
    public static readonly NodeTypeSet TokenBitset_11 = new NodeTypeSet(TokenType.LINE_TERMINATOR, TokenType.COLON);

    /// <summary>What may follow an expression: an operator, or what closes the construct holding it.</summary>
    public static readonly NodeTypeSet TokenBitset_14 = Union(TokenBitset_11, new NodeTypeSet(
      TokenType.XOR_KEYWORD, TokenType.OR_KEYWORD, TokenType.ORELSE_KEYWORD, TokenType.AND_KEYWORD, TokenType.ANDALSO_KEYWORD,
      TokenType.EQ, TokenType.NE, TokenType.LT, TokenType.GT, TokenType.LE, TokenType.GE, TokenType.LIKE_KEYWORD,
      TokenType.IS_KEYWORD, TokenType.ISNOT_KEYWORD, TokenType.LTLT, TokenType.GTGT, TokenType.AND, TokenType.PLUS,
      TokenType.MINUS, TokenType.MOD_KEYWORD, TokenType.BACKSLASH, TokenType.ASTERISK, TokenType.DIV, TokenType.XOR,
      TokenType.RPARENTH, TokenType.COMMA, TokenType.RBRACE, TokenType.THEN_KEYWORD, TokenType.TO_KEYWORD,
      TokenType.STEP_KEYWORD, TokenType.ELSE_KEYWORD));

    /// <summary>Type characters.</summary>
    public static readonly NodeTypeSet TokenBitset_17 = JetBrains.MelbeTra.VB.Lexing.VBTokenType.TYPECHARS;

    /// <summary>Start of a type declaration, modifiers first.</summary>
    public static readonly NodeTypeSet TokenBitset_20 = Union(TokenBitset_0, new NodeTypeSet(
      TokenType.CLASS_KEYWORD, TokenType.MODULE_KEYWORD, TokenType.STRUCTURE_KEYWORD, TokenType.INTERFACE_KEYWORD,
      TokenType.ENUM_KEYWORD, TokenType.DELEGATE_KEYWORD));

    /// <summary>Assignment operators.</summary>
    public static readonly NodeTypeSet TokenBitset_29 = new NodeTypeSet(
      TokenType.EQ, TokenType.XOREQ, TokenType.ASTERISKEQ, TokenType.DIVEQ, TokenType.BACKSLASHEQ, TokenType.PLUSEQ,
      TokenType.MINUSEQ, TokenType.ANDEQ, TokenType.LTLTEQ, TokenType.GTGTEQ);

    /// <summary>What may follow a type argument list: what follows a name in a type or an expression.</summary>
    public static readonly NodeTypeSet TokenBitset_30 = Union(Union(TokenBitset_14, TokenBitset_29), new NodeTypeSet(
      TokenType.DOT, TokenType.LPARENTH, TokenType.LBRACE, TokenType.EXCL, TokenType.IMPLEMENTS_KEYWORD,
      TokenType.HANDLES_KEYWORD, TokenType.AS_KEYWORD, TokenType.IN_KEYWORD));

    /// <summary>Start of a type usage.</summary>
    public static readonly NodeTypeSet TokenBitset_31 = Union(TokenBitset_12, new NodeTypeSet(
      TokenType.IDENTIFIER, TokenType.GLOBAL_KEYWORD, TokenType.MY_KEYWORD));

    /// <summary>Start of a type parameter constraint.</summary>
    public static readonly NodeTypeSet TokenBitset_32 = Union(TokenBitset_31, new NodeTypeSet(TokenType.NEW_KEYWORD, TokenType.CLASS_KEYWORD, TokenType.STRUCTURE_KEYWORD));

    /// <summary>What may follow a type parameter list: a parameter list, a result type, a clause or the line end.</summary>
    public static readonly NodeTypeSet TokenBitset_33 = Union(TokenBitset_11, new NodeTypeSet(
      TokenType.LPARENTH, TokenType.AS_KEYWORD, TokenType.HANDLES_KEYWORD, TokenType.IMPLEMENTS_KEYWORD));

    private static NodeTypeSet Union(NodeTypeSet first, NodeTypeSet second)
    {
      return first.Union(second);
    }
  }
}
