/*
 * Gives each token kind defined on Lexing.VBTokenType a second name under this tree namespace. An
 * abstract class holds one static readonly TokenNodeType field per kind, and each field is set
 * from the VBTokenType member that has the same name. Callers can write TokenType.X and get the
 * same value as Lexing.VBTokenType.X. The class has no methods and no state of its own. The only
 * ordering that matters is that VBTokenType must be initialized before these initializers read it,
 * and the runtime ensures this the first time one of its members is accessed.
 */
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// The class is abstract and has only static members, so code uses it by name
  /// (TokenType.IDENTIFIER) rather than creating instances. A derived class could still use the
  /// fields without qualifying them. There is no static constructor, so the runtime may run all the
  /// field initializers at any point before the first field is read; nothing should depend on
  /// exactly when that happens. Static field initializers run in the order they appear in the text.
  /// A new field whose initializer read another field of this class declared further down would see
  /// that field's default value, not its intended one.
  /// </summary>
  public abstract class TokenType
  {
    /// <summary>
    /// Each field stores whatever the matching VBTokenType member holds when this class is
    /// initialized. If that member were reassigned afterwards, this field would keep the earlier
    /// value. Because the fields are readonly, nothing outside type initialization can change them,
    /// so callers may cache them or compare against them. Every line follows the same-name pattern,
    /// so to change what a kind is, change VBTokenType, not this list.
    /// </summary>
    public static readonly TokenNodeType AND                  = Lexing.VBTokenType.AND;
    /// <summary>
    /// The qualifier Lexing is looked up through the enclosing namespaces, from this file's
    /// namespace outward, and the first one that has a member named Lexing wins. If a namespace or
    /// type called Lexing were added closer to JetBrains.MelbeTra.VB.Psi.Impl.Tree, every
    /// initializer here would silently bind to it instead.
    /// </summary>
    public static readonly TokenNodeType ADDHANDLER_KEYWORD   = Lexing.VBTokenType.ADDHANDLER_KEYWORD;
    public static readonly TokenNodeType ADDRESSOF_KEYWORD    = Lexing.VBTokenType.ADDRESSOF_KEYWORD;
    public static readonly TokenNodeType ALIAS_KEYWORD        = Lexing.VBTokenType.ALIAS_KEYWORD;
    public static readonly TokenNodeType AND_KEYWORD          = Lexing.VBTokenType.AND_KEYWORD;
    public static readonly TokenNodeType ANDALSO_KEYWORD      = Lexing.VBTokenType.ANDALSO_KEYWORD;
    /// <summary>
    /// Names ending in EQ, such as ANDEQ, ASTERISKEQ and BACKSLASHEQ, are separate fields from the
    /// shorter names AND, ASTERISK and BACKSLASH. Each reads its own VBTokenType member, so a check
    /// against one tells nothing about the other unless VBTokenType gives both the same value.
    /// </summary>
    public static readonly TokenNodeType ANDEQ                = Lexing.VBTokenType.ANDEQ;
    public static readonly TokenNodeType ANSI_KEYWORD         = Lexing.VBTokenType.ANSI_KEYWORD;
    public static readonly TokenNodeType ASSEMBLY_KEYWORD     = Lexing.VBTokenType.ASSEMBLY_KEYWORD;
    public static readonly TokenNodeType ASTERISK             = Lexing.VBTokenType.ASTERISK;
    public static readonly TokenNodeType ASTERISKEQ           = Lexing.VBTokenType.ASTERISKEQ;
    public static readonly TokenNodeType AS_KEYWORD           = Lexing.VBTokenType.AS_KEYWORD;
    public static readonly TokenNodeType AUTO_KEYWORD         = Lexing.VBTokenType.AUTO_KEYWORD;
    public static readonly TokenNodeType BACKSLASH            = Lexing.VBTokenType.BACKSLASH;
    public static readonly TokenNodeType BACKSLASHEQ          = Lexing.VBTokenType.BACKSLASHEQ;
    public static readonly TokenNodeType BOOLEAN_KEYWORD      = Lexing.VBTokenType.BOOLEAN_KEYWORD;
    public static readonly TokenNodeType BYREF_KEYWORD        = Lexing.VBTokenType.BYREF_KEYWORD;
    public static readonly TokenNodeType BYTE_KEYWORD         = Lexing.VBTokenType.BYTE_KEYWORD;
    public static readonly TokenNodeType BYVAL_KEYWORD        = Lexing.VBTokenType.BYVAL_KEYWORD;
    public static readonly TokenNodeType CALL_KEYWORD         = Lexing.VBTokenType.CALL_KEYWORD;
    public static readonly TokenNodeType CASE_KEYWORD         = Lexing.VBTokenType.CASE_KEYWORD;
    public static readonly TokenNodeType CATCH_KEYWORD        = Lexing.VBTokenType.CATCH_KEYWORD;
    public static readonly TokenNodeType CBOOL_KEYWORD        = Lexing.VBTokenType.CBOOL_KEYWORD;
    public static readonly TokenNodeType CBYTE_KEYWORD        = Lexing.VBTokenType.CBYTE_KEYWORD;
    public static readonly TokenNodeType CCHAR_KEYWORD        = Lexing.VBTokenType.CCHAR_KEYWORD;
    public static readonly TokenNodeType CDATE_KEYWORD        = Lexing.VBTokenType.CDATE_KEYWORD;
    public static readonly TokenNodeType CDBL_KEYWORD         = Lexing.VBTokenType.CDBL_KEYWORD;
    public static readonly TokenNodeType CDEC_KEYWORD         = Lexing.VBTokenType.CDEC_KEYWORD;
    public static readonly TokenNodeType CHAR_KEYWORD         = Lexing.VBTokenType.CHAR_KEYWORD;
    /// <summary>
    /// Fields ending in _LITERAL (CHAR, DATE, FLOATPOINT, INTEGER, STRING) are spread through the
    /// list by name rather than grouped together. Code that needs every literal kind should search
    /// by that suffix rather than by position.
    /// </summary>
    public static readonly TokenNodeType CHAR_LITERAL         = Lexing.VBTokenType.CHAR_LITERAL;
    public static readonly TokenNodeType CINT_KEYWORD         = Lexing.VBTokenType.CINT_KEYWORD;
    public static readonly TokenNodeType CLASS_KEYWORD        = Lexing.VBTokenType.CLASS_KEYWORD;
    public static readonly TokenNodeType CLNG_KEYWORD         = Lexing.VBTokenType.CLNG_KEYWORD;
    public static readonly TokenNodeType COBJ_KEYWORD         = Lexing.VBTokenType.COBJ_KEYWORD;
    public static readonly TokenNodeType COLON                = Lexing.VBTokenType.COLON;
    public static readonly TokenNodeType COMMA                = Lexing.VBTokenType.COMMA;
    public static readonly TokenNodeType CONST_KEYWORD        = Lexing.VBTokenType.CONST_KEYWORD;
    public static readonly TokenNodeType CONTINUE_KEYWORD     = Lexing.VBTokenType.CONTINUE_KEYWORD;
    public static readonly TokenNodeType CSBYTE_KEYWORD       = Lexing.VBTokenType.CSBYTE_KEYWORD;
    public static readonly TokenNodeType CSHORT_KEYWORD       = Lexing.VBTokenType.CSHORT_KEYWORD;
    public static readonly TokenNodeType CSNG_KEYWORD         = Lexing.VBTokenType.CSNG_KEYWORD;
    public static readonly TokenNodeType CSTR_KEYWORD         = Lexing.VBTokenType.CSTR_KEYWORD;
    public static readonly TokenNodeType CTYPE_KEYWORD        = Lexing.VBTokenType.CTYPE_KEYWORD;
    public static readonly TokenNodeType CUINT_KEYWORD        = Lexing.VBTokenType.CUINT_KEYWORD;
    public static readonly TokenNodeType CULNG_KEYWORD        = Lexing.VBTokenType.CULNG_KEYWORD;
    public static readonly TokenNodeType CUSHORT_KEYWORD      = Lexing.VBTokenType.CUSHORT_KEYWORD;
    public static readonly TokenNodeType CUSTOM_KEYWORD       = Lexing.VBTokenType.CUSTOM_KEYWORD;
    public static readonly TokenNodeType DATE_KEYWORD         = Lexing.VBTokenType.DATE_KEYWORD;
    public static readonly TokenNodeType DATE_LITERAL         = Lexing.VBTokenType.DATE_LITERAL;
    public static readonly TokenNodeType DECIMAL_KEYWORD      = Lexing.VBTokenType.DECIMAL_KEYWORD;
    public static readonly TokenNodeType DECLARE_KEYWORD      = Lexing.VBTokenType.DECLARE_KEYWORD;
    public static readonly TokenNodeType DEFAULT_KEYWORD      = Lexing.VBTokenType.DEFAULT_KEYWORD;
    public static readonly TokenNodeType DELEGATE_KEYWORD     = Lexing.VBTokenType.DELEGATE_KEYWORD;
    public static readonly TokenNodeType DIM_KEYWORD          = Lexing.VBTokenType.DIM_KEYWORD;
    public static readonly TokenNodeType DIRECTCAST_KEYWORD   = Lexing.VBTokenType.DIRECTCAST_KEYWORD;
    /// <summary>
    /// DIV and DIVEQ follow the same rule as the other EQ pairs: two fields, two source members.
    /// </summary>
    public static readonly TokenNodeType DIV                  = Lexing.VBTokenType.DIV;
    public static readonly TokenNodeType DIVEQ                = Lexing.VBTokenType.DIVEQ;
    public static readonly TokenNodeType DOT                  = Lexing.VBTokenType.DOT;
    public static readonly TokenNodeType DOUBLE_KEYWORD       = Lexing.VBTokenType.DOUBLE_KEYWORD;
    public static readonly TokenNodeType DO_KEYWORD           = Lexing.VBTokenType.DO_KEYWORD;
    public static readonly TokenNodeType EACH_KEYWORD         = Lexing.VBTokenType.EACH_KEYWORD;
    public static readonly TokenNodeType ELSEIF_KEYWORD       = Lexing.VBTokenType.ELSEIF_KEYWORD;
    public static readonly TokenNodeType ELSE_KEYWORD         = Lexing.VBTokenType.ELSE_KEYWORD;
    public static readonly TokenNodeType ENUM_KEYWORD         = Lexing.VBTokenType.ENUM_KEYWORD;
    public static readonly TokenNodeType EQ                   = Lexing.VBTokenType.EQ;
    public static readonly TokenNodeType ERASE_KEYWORD        = Lexing.VBTokenType.ERASE_KEYWORD;
    public static readonly TokenNodeType ERROR_KEYWORD        = Lexing.VBTokenType.ERROR_KEYWORD;
    /// <summary>
    /// The END_ fields sit as one block after ERROR_KEYWORD instead of in strict alphabetical
    /// position, and END_KEYWORD is inside that block. DOUBLE_KEYWORD before DO_KEYWORD and
    /// ORELSE_KEYWORD before OR_KEYWORD are also out of order. Find entries by name. Since each
    /// initializer reads only VBTokenType, moving lines changes nothing at runtime.
    /// </summary>
    public static readonly TokenNodeType END_ADDHANDLER       = Lexing.VBTokenType.END_ADDHANDLER;
    public static readonly TokenNodeType END_CLASS            = Lexing.VBTokenType.END_CLASS;
    public static readonly TokenNodeType END_ENUM             = Lexing.VBTokenType.END_ENUM;
    public static readonly TokenNodeType END_EVENT            = Lexing.VBTokenType.END_EVENT;
    public static readonly TokenNodeType END_FUNCTION        = Lexing.VBTokenType.END_FUNCTION;
    public static readonly TokenNodeType END_GET              = Lexing.VBTokenType.END_GET;
    public static readonly TokenNodeType END_IF               = Lexing.VBTokenType.END_IF;
    public static readonly TokenNodeType END_INTERFACE        = Lexing.VBTokenType.END_INTERFACE;
    public static readonly TokenNodeType END_KEYWORD          = Lexing.VBTokenType.END_KEYWORD;
    public static readonly TokenNodeType END_MODULE           = Lexing.VBTokenType.END_MODULE;
    public static readonly TokenNodeType END_NAMESPACE        = Lexing.VBTokenType.END_NAMESPACE;
    public static readonly TokenNodeType END_OPERATOR         = Lexing.VBTokenType.END_OPERATOR;
    public static readonly TokenNodeType END_PROPERTY         = Lexing.VBTokenType.END_PROPERTY;
    public static readonly TokenNodeType END_RAISEEVENT       = Lexing.VBTokenType.END_RAISEEVENT;
    public static readonly TokenNodeType END_REMOVEHANDLER    = Lexing.VBTokenType.END_REMOVEHANDLER;
    public static readonly TokenNodeType END_SELECT           = Lexing.VBTokenType.END_SELECT;
    public static readonly TokenNodeType END_SET              = Lexing.VBTokenType.END_SET;
    public static readonly TokenNodeType END_STRUCTURE        = Lexing.VBTokenType.END_STRUCTURE;
    public static readonly TokenNodeType END_SUB              = Lexing.VBTokenType.END_SUB;
    public static readonly TokenNodeType END_SYNCLOCK         = Lexing.VBTokenType.END_SYNCLOCK;
    public static readonly TokenNodeType END_TRY              = Lexing.VBTokenType.END_TRY;
    public static readonly TokenNodeType END_USING            = Lexing.VBTokenType.END_USING;
    public static readonly TokenNodeType END_WHILE            = Lexing.VBTokenType.END_WHILE;
    public static readonly TokenNodeType END_WITH             = Lexing.VBTokenType.END_WITH;
    public static readonly TokenNodeType EVENT_KEYWORD        = Lexing.VBTokenType.EVENT_KEYWORD;
    public static readonly TokenNodeType EXCL                 = Lexing.VBTokenType.EXCL;
    public static readonly TokenNodeType EXIT_KEYWORD         = Lexing.VBTokenType.EXIT_KEYWORD;
    public static readonly TokenNodeType FALSE_KEYWORD        = Lexing.VBTokenType.FALSE_KEYWORD;
    public static readonly TokenNodeType FINALLY_KEYWORD      = Lexing.VBTokenType.FINALLY_KEYWORD;
    public static readonly TokenNodeType FLOATPOINT_LITERAL   = Lexing.VBTokenType.FLOATPOINT_LITERAL;
    public static readonly TokenNodeType FOR_KEYWORD         = Lexing.VBTokenType.FOR_KEYWORD;
    public static readonly TokenNodeType FRIEND_KEYWORD       = Lexing.VBTokenType.FRIEND_KEYWORD;
    public static readonly TokenNodeType FUNCTION_KEYWORD    = Lexing.VBTokenType.FUNCTION_KEYWORD;
    /// <summary>
    /// GE, GT, LE, LT and NE are listed among the keywords by name, not as a separate group of
    /// operators. Code that collects comparison kinds must list them explicitly.
    /// </summary>
    public static readonly TokenNodeType GE                   = Lexing.VBTokenType.GE;
    public static readonly TokenNodeType GETTYPE_KEYWORD      = Lexing.VBTokenType.GETTYPE_KEYWORD;

    /// <summary>
    /// The blank lines around this field and a few others (OBJECT_KEYWORD, OF_KEYWORD,
    /// OPTION_KEYWORD, PLUS, RBRACE, TYPECHAR_AND) mean nothing. Those fields use exactly the same
    /// same-name pattern as the rest.
    /// </summary>
    public static readonly TokenNodeType GET_KEYWORD = Lexing.VBTokenType.GET_KEYWORD;

    public static readonly TokenNodeType GLOBAL_KEYWORD       = Lexing.VBTokenType.GLOBAL_KEYWORD;
    public static readonly TokenNodeType GOTO_KEYWORD         = Lexing.VBTokenType.GOTO_KEYWORD;
    public static readonly TokenNodeType GT                   = Lexing.VBTokenType.GT;
    /// <summary>
    /// GTGT and GTGTEQ, and LTLT and LTLTEQ further down, are also kept as separate fields, each
    /// tied to its own VBTokenType member.
    /// </summary>
    public static readonly TokenNodeType GTGT                 = Lexing.VBTokenType.GTGT;
    public static readonly TokenNodeType GTGTEQ               = Lexing.VBTokenType.GTGTEQ;
    public static readonly TokenNodeType HANDLES_KEYWORD      = Lexing.VBTokenType.HANDLES_KEYWORD;
    /// <summary>
    /// IDENTIFIER is listed among the keyword fields like any other entry. Whether a given keyword
    /// is ever reported as IDENTIFIER instead depends entirely on the code that produces these
    /// values, which this class does not influence.
    /// </summary>
    public static readonly TokenNodeType IDENTIFIER           = Lexing.VBTokenType.IDENTIFIER;
    public static readonly TokenNodeType IF_KEYWORD           = Lexing.VBTokenType.IF_KEYWORD;
    public static readonly TokenNodeType IMPLEMENTS_KEYWORD   = Lexing.VBTokenType.IMPLEMENTS_KEYWORD;
    public static readonly TokenNodeType IMPORTS_KEYWORD      = Lexing.VBTokenType.IMPORTS_KEYWORD;
    public static readonly TokenNodeType IN_KEYWORD           = Lexing.VBTokenType.IN_KEYWORD;
    public static readonly TokenNodeType INHERITS_KEYWORD     = Lexing.VBTokenType.INHERITS_KEYWORD;
    public static readonly TokenNodeType INTEGER_KEYWORD      = Lexing.VBTokenType.INTEGER_KEYWORD;
    public static readonly TokenNodeType INTEGER_LITERAL      = Lexing.VBTokenType.INTEGER_LITERAL;
    public static readonly TokenNodeType INTERFACE_KEYWORD    = Lexing.VBTokenType.INTERFACE_KEYWORD;
    public static readonly TokenNodeType IS_KEYWORD           = Lexing.VBTokenType.IS_KEYWORD;
    public static readonly TokenNodeType ISFALSE_KEYWORD      = Lexing.VBTokenType.ISFALSE_KEYWORD;
    public static readonly TokenNodeType ISNOT_KEYWORD        = Lexing.VBTokenType.ISNOT_KEYWORD;
    public static readonly TokenNodeType ISTRUE_KEYWORD       = Lexing.VBTokenType.ISTRUE_KEYWORD;
    public static readonly TokenNodeType LBRACE               = Lexing.VBTokenType.LBRACE;
    public static readonly TokenNodeType LE                   = Lexing.VBTokenType.LE;
    public static readonly TokenNodeType LIB_KEYWORD          = Lexing.VBTokenType.LIB_KEYWORD;
    public static readonly TokenNodeType LIKE_KEYWORD         = Lexing.VBTokenType.LIKE_KEYWORD;
    /// <summary>
    /// LINE_TERMINATOR is stored the same way as every other kind. This class adds no meaning to it
    /// and does no special handling of it.
    /// </summary>
    public static readonly TokenNodeType LINE_TERMINATOR      = Lexing.VBTokenType.LINE_TERMINATOR;
    public static readonly TokenNodeType LONG_KEYWORD         = Lexing.VBTokenType.LONG_KEYWORD;
    public static readonly TokenNodeType LOOP_KEYWORD         = Lexing.VBTokenType.LOOP_KEYWORD;
    public static readonly TokenNodeType LPARENTH             = Lexing.VBTokenType.LPARENTH;
    public static readonly TokenNodeType LT                   = Lexing.VBTokenType.LT;
    public static readonly TokenNodeType LTLT                 = Lexing.VBTokenType.LTLT;
    public static readonly TokenNodeType LTLTEQ               = Lexing.VBTokenType.LTLTEQ;
    public static readonly TokenNodeType ME_KEYWORD           = Lexing.VBTokenType.ME_KEYWORD;
    public static readonly TokenNodeType MINUS                = Lexing.VBTokenType.MINUS;
    public static readonly TokenNodeType MINUSEQ              = Lexing.VBTokenType.MINUSEQ;
    public static readonly TokenNodeType MODULE_KEYWORD       = Lexing.VBTokenType.MODULE_KEYWORD;
    public static readonly TokenNodeType MOD_KEYWORD          = Lexing.VBTokenType.MOD_KEYWORD;
    public static readonly TokenNodeType MUSTINHERIT_KEYWORD  = Lexing.VBTokenType.MUSTINHERIT_KEYWORD;
    /// <summary>
    /// A few initializers here and below are not aligned with their neighbours. Alignment has no
    /// effect; keep the same-name pattern when adding lines.
    /// </summary>
    public static readonly TokenNodeType MUSTOVERRIDE_KEYWORD = Lexing.VBTokenType.MUSTOVERRIDE_KEYWORD;
    public static readonly TokenNodeType MYBASE_KEYWORD       = Lexing.VBTokenType.MYBASE_KEYWORD;
    public static readonly TokenNodeType MYCLASS_KEYWORD      = Lexing.VBTokenType.MYCLASS_KEYWORD;
    public static readonly TokenNodeType MY_KEYWORD           = Lexing.VBTokenType.MY_KEYWORD;
    public static readonly TokenNodeType NAMESPACE_KEYWORD    = Lexing.VBTokenType.NAMESPACE_KEYWORD;
    public static readonly TokenNodeType NARROWING_KEYWORD    = Lexing.VBTokenType.NARROWING_KEYWORD;
    public static readonly TokenNodeType NE                   = Lexing.VBTokenType.NE;
    public static readonly TokenNodeType NEW_KEYWORD          = Lexing.VBTokenType.NEW_KEYWORD;
    public static readonly TokenNodeType NEXT_KEYWORD         = Lexing.VBTokenType.NEXT_KEYWORD;
    public static readonly TokenNodeType NOT_KEYWORD          = Lexing.VBTokenType.NOT_KEYWORD;
    public static readonly TokenNodeType NOTHING_KEYWORD      = Lexing.VBTokenType.NOTHING_KEYWORD;
    public static readonly TokenNodeType NOTINHERITABLE_KEYWORD = Lexing.VBTokenType.NOTINHERITABLE_KEYWORD;
    public static readonly TokenNodeType NOTOVERRIDABLE_KEYWORD = Lexing.VBTokenType.NOTOVERRIDABLE_KEYWORD;
    public static readonly TokenNodeType OBJECT_KEYWORD = Lexing.VBTokenType.OBJECT_KEYWORD;

    public static readonly TokenNodeType OF_KEYWORD = Lexing.VBTokenType.OF_KEYWORD;

    public static readonly TokenNodeType ON_KEYWORD           = Lexing.VBTokenType.ON_KEYWORD;
    public static readonly TokenNodeType OPERATOR_KEYWORD     = Lexing.VBTokenType.OPERATOR_KEYWORD;
    public static readonly TokenNodeType OPTIONAL_KEYWORD     = Lexing.VBTokenType.OPTIONAL_KEYWORD;
    public static readonly TokenNodeType OPTION_KEYWORD = Lexing.VBTokenType.OPTION_KEYWORD;

    public static readonly TokenNodeType ORELSE_KEYWORD       = Lexing.VBTokenType.ORELSE_KEYWORD;
    public static readonly TokenNodeType OR_KEYWORD           = Lexing.VBTokenType.OR_KEYWORD;
    public static readonly TokenNodeType OVERLOADS_KEYWORD    = Lexing.VBTokenType.OVERLOADS_KEYWORD;
    public static readonly TokenNodeType OVERRIDABLE_KEYWORD  = Lexing.VBTokenType.OVERRIDABLE_KEYWORD;
    public static readonly TokenNodeType OVERRIDES_KEYWORD    = Lexing.VBTokenType.OVERRIDES_KEYWORD;
    public static readonly TokenNodeType PARAMARRAY_KEYWORD   = Lexing.VBTokenType.PARAMARRAY_KEYWORD;
    public static readonly TokenNodeType PARTIAL_KEYWORD      = Lexing.VBTokenType.PARTIAL_KEYWORD;

    public static readonly TokenNodeType PLUS = Lexing.VBTokenType.PLUS;

    public static readonly TokenNodeType PLUSEQ            = Lexing.VBTokenType.PLUSEQ;
    public static readonly TokenNodeType PRESERVE_KEYWORD  = Lexing.VBTokenType.PRESERVE_KEYWORD;
    public static readonly TokenNodeType PRIVATE_KEYWORD   = Lexing.VBTokenType.PRIVATE_KEYWORD;
    public static readonly TokenNodeType PROPERTY_KEYWORD  = Lexing.VBTokenType.PROPERTY_KEYWORD;
    public static readonly TokenNodeType PROTECTED_KEYWORD = Lexing.VBTokenType.PROTECTED_KEYWORD;
    public static readonly TokenNodeType PUBLIC_KEYWORD    = Lexing.VBTokenType.PUBLIC_KEYWORD;
    public static readonly TokenNodeType RAISEEVENT_KEYWORD = Lexing.VBTokenType.RAISEEVENT_KEYWORD;
    public static readonly TokenNodeType RBRACE = Lexing.VBTokenType.RBRACE;

    public static readonly TokenNodeType READONLY_KEYWORD  = Lexing.VBTokenType.READONLY_KEYWORD;
    public static readonly TokenNodeType REDIM_KEYWORD     = Lexing.VBTokenType.REDIM_KEYWORD;
    public static readonly TokenNodeType REMOVEHANDLER_KEYWORD   = Lexing.VBTokenType.REMOVEHANDLER_KEYWORD;
    public static readonly TokenNodeType RESUME_KEYWORD          = Lexing.VBTokenType.RESUME_KEYWORD;
    public static readonly TokenNodeType RETURN_KEYWORD          = Lexing.VBTokenType.RETURN_KEYWORD;
    public static readonly TokenNodeType RPARENTH                = Lexing.VBTokenType.RPARENTH;
    public static readonly TokenNodeType SBYTE_KEYWORD           = Lexing.VBTokenType.SBYTE_KEYWORD;
    public static readonly TokenNodeType SELECT_KEYWORD          = Lexing.VBTokenType.SELECT_KEYWORD;
    public static readonly TokenNodeType SET_KEYWORD             = Lexing.VBTokenType.SET_KEYWORD;
    public static readonly TokenNodeType SHADOWS_KEYWORD         = Lexing.VBTokenType.SHADOWS_KEYWORD;
    public static readonly TokenNodeType SHARED_KEYWORD          = Lexing.VBTokenType.SHARED_KEYWORD;
    /// <summary>
    /// SHARP here and TYPECHAR_SHARP further down are two different fields. The same holds for EXCL
    /// and TYPECHAR_EXCL, and for AND and TYPECHAR_AND. Choose the field by its exact name, because
    /// each reads a different VBTokenType member.
    /// </summary>
    public static readonly TokenNodeType SHARP                   = Lexing.VBTokenType.SHARP;
    public static readonly TokenNodeType SHORT_KEYWORD           = Lexing.VBTokenType.SHORT_KEYWORD;
    public static readonly TokenNodeType SINGLE_KEYWORD          = Lexing.VBTokenType.SINGLE_KEYWORD;
    public static readonly TokenNodeType STATIC_KEYWORD          = Lexing.VBTokenType.STATIC_KEYWORD;
    public static readonly TokenNodeType STEP_KEYWORD            = Lexing.VBTokenType.STEP_KEYWORD;
    public static readonly TokenNodeType STOP_KEYWORD            = Lexing.VBTokenType.STOP_KEYWORD;
    public static readonly TokenNodeType STRING_KEYWORD          = Lexing.VBTokenType.STRING_KEYWORD;
    public static readonly TokenNodeType STRING_LITERAL          = Lexing.VBTokenType.STRING_LITERAL;
    public static readonly TokenNodeType STRUCTURE_KEYWORD       = Lexing.VBTokenType.STRUCTURE_KEYWORD;
    public static readonly TokenNodeType SUB_KEYWORD             = Lexing.VBTokenType.SUB_KEYWORD;
    public static readonly TokenNodeType SYNCLOCK_KEYWORD        = Lexing.VBTokenType.SYNCLOCK_KEYWORD;
    public static readonly TokenNodeType THEN_KEYWORD            = Lexing.VBTokenType.THEN_KEYWORD;
    public static readonly TokenNodeType THROW_KEYWORD           = Lexing.VBTokenType.THROW_KEYWORD;
    public static readonly TokenNodeType TO_KEYWORD              = Lexing.VBTokenType.TO_KEYWORD;
    public static readonly TokenNodeType TRUE_KEYWORD            = Lexing.VBTokenType.TRUE_KEYWORD;
    public static readonly TokenNodeType TRY_KEYWORD             = Lexing.VBTokenType.TRY_KEYWORD;
    public static readonly TokenNodeType TRYCAST_KEYWORD         = Lexing.VBTokenType.TRYCAST_KEYWORD;
    /// <summary>
    /// Six fields share the TYPECHAR_ prefix. Three of them (AND, EXCL, SHARP) have an unprefixed
    /// field with the same ending elsewhere in the list, while AT, DOLLAR and PERC do not.
    /// </summary>
    public static readonly TokenNodeType TYPECHAR_AND = Lexing.VBTokenType.TYPECHAR_AND;

    public static readonly TokenNodeType TYPECHAR_AT             = Lexing.VBTokenType.TYPECHAR_AT;
    public static readonly TokenNodeType TYPECHAR_DOLLAR         = Lexing.VBTokenType.TYPECHAR_DOLLAR;
    public static readonly TokenNodeType TYPECHAR_EXCL           = Lexing.VBTokenType.TYPECHAR_EXCL;
    public static readonly TokenNodeType TYPECHAR_PERC           = Lexing.VBTokenType.TYPECHAR_PERC;
    public static readonly TokenNodeType TYPECHAR_SHARP          = Lexing.VBTokenType.TYPECHAR_SHARP;
    public static readonly TokenNodeType TYPEOF_KEYWORD          = Lexing.VBTokenType.TYPEOF_KEYWORD;
    public static readonly TokenNodeType UINT_KEYWORD            = Lexing.VBTokenType.UINT_KEYWORD;
    public static readonly TokenNodeType ULNG_KEYWORD            = Lexing.VBTokenType.ULNG_KEYWORD;
    public static readonly TokenNodeType UNICODE_KEYWORD         = Lexing.VBTokenType.UNICODE_KEYWORD;
    public static readonly TokenNodeType UNTIL_KEYWORD           = Lexing.VBTokenType.UNTIL_KEYWORD;
    public static readonly TokenNodeType USHORT_KEYWORD          = Lexing.VBTokenType.USHORT_KEYWORD;
    public static readonly TokenNodeType USING_KEYWORD           = Lexing.VBTokenType.USING_KEYWORD;
    public static readonly TokenNodeType WHEN_KEYWORD            = Lexing.VBTokenType.WHEN_KEYWORD;
    public static readonly TokenNodeType WHILE_KEYWORD           = Lexing.VBTokenType.WHILE_KEYWORD;
    public static readonly TokenNodeType WIDENING_KEYWORD        = Lexing.VBTokenType.WIDENING_KEYWORD;
    public static readonly TokenNodeType WITHEVENTS_KEYWORD      = Lexing.VBTokenType.WITHEVENTS_KEYWORD;
    public static readonly TokenNodeType WITH_KEYWORD            = Lexing.VBTokenType.WITH_KEYWORD;
    public static readonly TokenNodeType WRITEONLY_KEYWORD       = Lexing.VBTokenType.WRITEONLY_KEYWORD;
    /// <summary>
    /// XOR, XOREQ and XOR_KEYWORD, like AND, ANDEQ and AND_KEYWORD near the top, are three separate
    /// fields read from three separate VBTokenType members.
    /// </summary>
    public static readonly TokenNodeType XOR                     = Lexing.VBTokenType.XOR;
    public static readonly TokenNodeType XOREQ                   = Lexing.VBTokenType.XOREQ;
    /// <summary>
    /// To add a token kind, first define it on VBTokenType, then add a line here in the same form.
    /// The class compiles only if the named member exists there and converts implicitly to
    /// TokenNodeType. A kind that exists on VBTokenType but has no line here is simply not
    /// reachable through TokenType.
    /// </summary>
    public static readonly TokenNodeType XOR_KEYWORD             = Lexing.VBTokenType.XOR_KEYWORD;

  }
}
