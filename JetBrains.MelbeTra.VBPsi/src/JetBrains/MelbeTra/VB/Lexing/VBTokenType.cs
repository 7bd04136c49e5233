/*
 * Defines every token kind of the language as a static readonly singleton, and groups some of them
 * into sets for membership tests. Each kind is an instance of one of two private subclasses of
 * VBTokenNodeType, and the subclass decides which leaf Create builds from a character range:
 * COMMENT builds a Comment, and every other kind builds a VBToken. All kinds report
 * LanguageType.VBASIC through the shared base. The three NodeTypeSet fields at the end are built
 * from fields declared above them, so the order of declarations in this class matters. Callers use
 * the fields through the class name, because the class cannot be instantiated.
 */
using System;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Lexing
{
  /// <summary>
  /// Fields are typed as TokenNodeType, not as the nested classes. GenericTokenNodeType and
  /// CommentNodeType carry no access modifier, so they are private, and outside code sees only the
  /// base TokenNodeType surface plus the public VBTokenNodeType.
  /// </summary>
  public sealed class VBTokenType
  {
    /// <summary>
    /// Base kind for every token of this language. Each instance ties a leaf to
    /// LanguageType.VBASIC, and the nested subclasses decide which leaf class Create builds.
    /// </summary>
    public class VBTokenNodeType : TokenNodeType
    {
      /// <summary>
      /// s goes unchanged to TokenNodeType. Every field in this class passes a string equal to its
      /// own field name, such as "END_SUB" for END_SUB. A new kind should follow the same pattern,
      /// so the name seen at run time matches the field.
      /// </summary>
      public VBTokenNodeType(string s)
        : base(s)
      {
      }

      /// <summary>
      /// Neither nested subclass overrides this property, so every kind in the class reports the
      /// same language, whether it builds a VBToken or a Comment.
      /// </summary>
      public override LanguageType LanguageType => LanguageType.VBASIC;

      /// <summary>
      /// Overridden by each nested subclass to choose the leaf class for the token text between
      /// startOffset and endOffset in buffer.
      /// </summary>
      public override LeafElement Create(char[] buffer, int startOffset, int endOffset)
      {
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Kind used for every token that needs no special leaf. It builds a VBToken over the given
    /// buffer range.
    /// </summary>
    class GenericTokenNodeType : VBTokenNodeType
    {
      /// <summary>
      /// Only forwards the name. All behaviour specific to this subclass is in Create.
      /// </summary>
      public GenericTokenNodeType(string s)
        : base(s)
      {
      }

      /// <summary>
      /// Used by every field except COMMENT. The kind itself, the caller's buffer and both offsets
      /// go to the leaf without any check here. Range validation, if any, is left to VBToken.
      /// </summary>
      public override LeafElement Create(char[] buffer, int startOffset, int endOffset)
      {
        // Passing this makes the leaf's kind the exact field instance that produced it. For
        // example, a leaf made by IDENTIFIER.Create carries IDENTIFIER and not some other kind
        // with the same name.
        return new VBToken(this, buffer, startOffset, endOffset);
      }
    }

    /// <summary>
    /// Kind used only for COMMENT. It builds a Comment leaf rather than a VBToken, so the tree can
    /// treat the text as a comment and not as an ordinary token.
    /// </summary>
    class CommentNodeType : VBTokenNodeType
    {
      /// <summary>
      /// Only forwards the name, like GenericTokenNodeType. COMMENT is the only field constructed
      /// through this class.
      /// </summary>
      public CommentNodeType(string s)
        : base(s)
      {
      }

      /// <summary>
      /// Takes the same arguments as GenericTokenNodeType.Create, so a caller does not need to know
      /// which subclass it holds. Only the type of the returned leaf differs.
      /// </summary>
      public override LeafElement Create(char[] buffer, int startOffset, int endOffset)
      {
        // The leaf still receives this as its kind. A Comment leaf therefore reports COMMENT as
        // its kind and LanguageType.VBASIC as its language.
        return new Comment(this, buffer, startOffset, endOffset);
      }
    }

    /// <summary>
    /// Kind for text the lexer cannot match to any other kind.
    /// </summary>
    public static readonly TokenNodeType BAD_TOKEN = new GenericTokenNodeType("BAD_TOKEN");

    /// <summary>
    /// Kept separate from WHITE_SPACE. In this language a line end can end a statement, so it
    /// carries meaning that spaces and tabs do not.
    /// </summary>
    public static readonly TokenNodeType LINE_TERMINATOR = new GenericTokenNodeType("LINE_TERMINATOR");

    /// <summary>
    /// The only field built from CommentNodeType. Every other kind yields a VBToken leaf.
    /// </summary>
    public static readonly TokenNodeType COMMENT = new CommentNodeType("COMMENT");

    /// <summary>
    /// Its own kind, so a line that is continued can be told apart from one that ends with
    /// LINE_TERMINATOR. It is in none of the three sets.
    /// </summary>
    public static readonly TokenNodeType LINE_CONTINUATION = new GenericTokenNodeType("LINE_CONTINUATION");

    /// <summary>
    /// A plain VBToken kind that belongs to none of the sets. A membership test against KEYWORDS,
    /// TYPECHARS or either END_ set returns false for it.
    /// </summary>
    public static readonly TokenNodeType WHITE_SPACE = new GenericTokenNodeType("WHITE_SPACE");

    /// <summary>
    /// IDENTIFIER and every *_KEYWORD kind are separate fields. Only the keyword kinds are in
    /// KEYWORDS, so a KEYWORDS test on an IDENTIFIER token returns false.
    /// </summary>
    public static readonly TokenNodeType IDENTIFIER = new GenericTokenNodeType("IDENTIFIER");

    /// <summary>
    /// Integer and floating-point literals have separate kinds, so a caller can tell them apart
    /// without reading the text again. Neither is in any set.
    /// </summary>
    public static readonly TokenNodeType INTEGER_LITERAL = new GenericTokenNodeType("INTEGER_LITERAL");

    /// <summary>
    /// The counterpart of INTEGER_LITERAL for numbers with a fractional or exponent form. It also
    /// builds a plain VBToken.
    /// </summary>
    public static readonly TokenNodeType FLOATPOINT_LITERAL = new GenericTokenNodeType("FLOATPOINT_LITERAL");

    /// <summary>
    /// STRING_LITERAL and CHAR_LITERAL are separate kinds, so a one-character string and a
    /// character literal can be told apart by kind alone.
    /// </summary>
    public static readonly TokenNodeType STRING_LITERAL = new GenericTokenNodeType("STRING_LITERAL");

    /// <summary>
    /// Not related to CHAR_KEYWORD. The literal kind is in no set, while CHAR_KEYWORD is in
    /// KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType CHAR_LITERAL = new GenericTokenNodeType("CHAR_LITERAL");

    /// <summary>
    /// Separate from DATE_KEYWORD further down. DATE_LITERAL is a value token, while DATE_KEYWORD
    /// is a keyword in KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType DATE_LITERAL = new GenericTokenNodeType("DATE_LITERAL");

    /// <summary>
    /// Punctuation and operator kinds. The ...EQ kinds are the compound-assignment forms of the
    /// symbol just before them. LTLT and GTGT are shift operators, and LTLTEQ and GTGTEQ are their
    /// assignment forms.
    /// </summary>
    public static readonly TokenNodeType LPARENTH = new GenericTokenNodeType("LPARENTH");
    /// <summary>
    /// The bracket kinds come in pairs: LPARENTH with RPARENTH, and LBRACE with RBRACE. None of
    /// them is in a set.
    /// </summary>
    public static readonly TokenNodeType RPARENTH = new GenericTokenNodeType("RPARENTH");
    public static readonly TokenNodeType LBRACE = new GenericTokenNodeType("LBRACE");
    public static readonly TokenNodeType RBRACE = new GenericTokenNodeType("RBRACE");
    /// <summary>
    /// A separator kind with no compound-assignment form, unlike the arithmetic symbols below.
    /// </summary>
    public static readonly TokenNodeType COMMA = new GenericTokenNodeType("COMMA");
    public static readonly TokenNodeType DOT = new GenericTokenNodeType("DOT");
    /// <summary>
    /// EQ has no ...EQ companion of its own. The compound forms, such as PLUSEQ, are separate kinds
    /// and not EQ followed by another token.
    /// </summary>
    public static readonly TokenNodeType EQ = new GenericTokenNodeType("EQ");
    public static readonly TokenNodeType GT = new GenericTokenNodeType("GT");
    /// <summary>
    /// GE, LE and NE are single kinds for the two-character comparisons. A caller that sees GE does
    /// not also see GT followed by EQ.
    /// </summary>
    public static readonly TokenNodeType GE = new GenericTokenNodeType("GE");
    public static readonly TokenNodeType LT = new GenericTokenNodeType("LT");
    public static readonly TokenNodeType LE = new GenericTokenNodeType("LE");
    public static readonly TokenNodeType NE = new GenericTokenNodeType("NE");
    /// <summary>
    /// EXCL is the punctuation kind. TYPECHAR_EXCL is a separate kind, and only TYPECHAR_EXCL is in
    /// TYPECHARS.
    /// </summary>
    public static readonly TokenNodeType EXCL = new GenericTokenNodeType("EXCL");
    /// <summary>
    /// A plain separator kind in no set. It is not related to the END_ kinds or to LINE_TERMINATOR.
    /// </summary>
    public static readonly TokenNodeType COLON = new GenericTokenNodeType("COLON");
    public static readonly TokenNodeType PLUS = new GenericTokenNodeType("PLUS");
    /// <summary>
    /// The first compound-assignment kind. It follows PLUS, as each ...EQ kind here follows its
    /// base symbol.
    /// </summary>
    public static readonly TokenNodeType PLUSEQ = new GenericTokenNodeType("PLUSEQ");
    public static readonly TokenNodeType MINUS = new GenericTokenNodeType("MINUS");
    public static readonly TokenNodeType MINUSEQ = new GenericTokenNodeType("MINUSEQ");
    public static readonly TokenNodeType ASTERISK = new GenericTokenNodeType("ASTERISK");
    public static readonly TokenNodeType ASTERISKEQ = new GenericTokenNodeType("ASTERISKEQ");
    /// <summary>
    /// DIV is one of two division symbols. BACKSLASH further down is the other, and each has its
    /// own ...EQ form.
    /// </summary>
    public static readonly TokenNodeType DIV = new GenericTokenNodeType("DIV");
    public static readonly TokenNodeType DIVEQ = new GenericTokenNodeType("DIVEQ");
    /// <summary>
    /// Symbol kinds. The word operators of the same name are AND_KEYWORD and XOR_KEYWORD further
    /// down.
    /// </summary>
    public static readonly TokenNodeType AND = new GenericTokenNodeType("AND");
    /// <summary>
    /// ANDEQ is the compound form of the symbol AND. AND_KEYWORD has no compound form among these
    /// fields.
    /// </summary>
    public static readonly TokenNodeType ANDEQ = new GenericTokenNodeType("ANDEQ");
    public static readonly TokenNodeType XOR = new GenericTokenNodeType("XOR");
    public static readonly TokenNodeType XOREQ = new GenericTokenNodeType("XOREQ");
    /// <summary>
    /// SHARP is the punctuation kind. TYPECHAR_SHARP is separate and is the one in TYPECHARS.
    /// </summary>
    public static readonly TokenNodeType SHARP = new GenericTokenNodeType("SHARP");
    public static readonly TokenNodeType BACKSLASH = new GenericTokenNodeType("BACKSLASH");
    /// <summary>
    /// The compound form of BACKSLASH. Together, DIVEQ and BACKSLASHEQ give each division symbol
    /// its own assignment kind.
    /// </summary>
    public static readonly TokenNodeType BACKSLASHEQ = new GenericTokenNodeType("BACKSLASHEQ");
    public static readonly TokenNodeType LTLT = new GenericTokenNodeType("LTLT");
    public static readonly TokenNodeType GTGT = new GenericTokenNodeType("GTGT");
    /// <summary>
    /// LTLTEQ and GTGTEQ are single kinds, so they are never split into LTLT and EQ.
    /// </summary>
    public static readonly TokenNodeType LTLTEQ = new GenericTokenNodeType("LTLTEQ");
    public static readonly TokenNodeType GTGTEQ = new GenericTokenNodeType("GTGTEQ");
    /// <summary>
    /// Type suffix characters written after an identifier or a literal. They are grouped in
    /// TYPECHARS.
    /// </summary>
    public static readonly TokenNodeType TYPECHAR_PERC = new GenericTokenNodeType("TYPECHAR_PERC");
    /// <summary>
    /// TYPECHAR_AND is the type suffix. The symbol AND and the word AND_KEYWORD are two further,
    /// unrelated kinds.
    /// </summary>
    public static readonly TokenNodeType TYPECHAR_AND = new GenericTokenNodeType("TYPECHAR_AND");
    public static readonly TokenNodeType TYPECHAR_AT = new GenericTokenNodeType("TYPECHAR_AT");
    /// <summary>
    /// TYPECHAR_EXCL and TYPECHAR_SHARP mirror EXCL and SHARP. Only these suffix forms are in
    /// TYPECHARS, so a TYPECHARS test on an EXCL token returns false.
    /// </summary>
    public static readonly TokenNodeType TYPECHAR_EXCL = new GenericTokenNodeType("TYPECHAR_EXCL");
    public static readonly TokenNodeType TYPECHAR_SHARP = new GenericTokenNodeType("TYPECHAR_SHARP");
    /// <summary>
    /// The last of the six members of TYPECHARS. Adding a suffix kind here without adding it to
    /// that set would leave it out of TYPECHARS membership tests.
    /// </summary>
    public static readonly TokenNodeType TYPECHAR_DOLLAR = new GenericTokenNodeType("TYPECHAR_DOLLAR");
    /// <summary>
    /// The keyword kinds start here. Each one builds a plain VBToken and is also listed in
    /// KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType ADDHANDLER_KEYWORD = new GenericTokenNodeType("ADDHANDLER_KEYWORD");
    public static readonly TokenNodeType ADDRESSOF_KEYWORD = new GenericTokenNodeType("ADDRESSOF_KEYWORD");
    public static readonly TokenNodeType ALIAS_KEYWORD = new GenericTokenNodeType("ALIAS_KEYWORD");
    /// <summary>
    /// The word form of AND. The symbol AND and TYPECHAR_AND are separate kinds, so three different
    /// kinds share the name fragment.
    /// </summary>
    public static readonly TokenNodeType AND_KEYWORD = new GenericTokenNodeType("AND_KEYWORD");
    public static readonly TokenNodeType ANDALSO_KEYWORD = new GenericTokenNodeType("ANDALSO_KEYWORD");
    public static readonly TokenNodeType ANSI_KEYWORD = new GenericTokenNodeType("ANSI_KEYWORD");
    public static readonly TokenNodeType AS_KEYWORD = new GenericTokenNodeType("AS_KEYWORD");
    public static readonly TokenNodeType ASSEMBLY_KEYWORD = new GenericTokenNodeType("ASSEMBLY_KEYWORD");
    public static readonly TokenNodeType AUTO_KEYWORD = new GenericTokenNodeType("AUTO_KEYWORD");
    public static readonly TokenNodeType BOOLEAN_KEYWORD = new GenericTokenNodeType("BOOLEAN_KEYWORD");
    public static readonly TokenNodeType BYREF_KEYWORD = new GenericTokenNodeType("BYREF_KEYWORD");
    public static readonly TokenNodeType BYTE_KEYWORD = new GenericTokenNodeType("BYTE_KEYWORD");
    public static readonly TokenNodeType BYVAL_KEYWORD = new GenericTokenNodeType("BYVAL_KEYWORD");
    public static readonly TokenNodeType CALL_KEYWORD = new GenericTokenNodeType("CALL_KEYWORD");
    public static readonly TokenNodeType CASE_KEYWORD = new GenericTokenNodeType("CASE_KEYWORD");
    public static readonly TokenNodeType CATCH_KEYWORD = new GenericTokenNodeType("CATCH_KEYWORD");
    /// <summary>
    /// The conversion keyword kinds from CBOOL_KEYWORD to CULNG_KEYWORD are separate from the type
    /// keyword kinds. For example, CINT_KEYWORD and INTEGER_KEYWORD are different fields.
    /// </summary>
    public static readonly TokenNodeType CBOOL_KEYWORD = new GenericTokenNodeType("CBOOL_KEYWORD");
    public static readonly TokenNodeType CBYTE_KEYWORD = new GenericTokenNodeType("CBYTE_KEYWORD");
    public static readonly TokenNodeType CCHAR_KEYWORD = new GenericTokenNodeType("CCHAR_KEYWORD");
    public static readonly TokenNodeType CDATE_KEYWORD = new GenericTokenNodeType("CDATE_KEYWORD");
    public static readonly TokenNodeType CDBL_KEYWORD = new GenericTokenNodeType("CDBL_KEYWORD");
    public static readonly TokenNodeType CDEC_KEYWORD = new GenericTokenNodeType("CDEC_KEYWORD");
    /// <summary>
    /// A keyword kind in KEYWORDS, distinct from CHAR_LITERAL, which is a value kind in no set.
    /// </summary>
    public static readonly TokenNodeType CHAR_KEYWORD = new GenericTokenNodeType("CHAR_KEYWORD");
    public static readonly TokenNodeType CINT_KEYWORD = new GenericTokenNodeType("CINT_KEYWORD");
    public static readonly TokenNodeType CLASS_KEYWORD = new GenericTokenNodeType("CLASS_KEYWORD");
    public static readonly TokenNodeType CLNG_KEYWORD = new GenericTokenNodeType("CLNG_KEYWORD");
    public static readonly TokenNodeType COBJ_KEYWORD = new GenericTokenNodeType("COBJ_KEYWORD");
    public static readonly TokenNodeType CONST_KEYWORD = new GenericTokenNodeType("CONST_KEYWORD");
    public static readonly TokenNodeType CSHORT_KEYWORD = new GenericTokenNodeType("CSHORT_KEYWORD");
    public static readonly TokenNodeType CSNG_KEYWORD = new GenericTokenNodeType("CSNG_KEYWORD");
    public static readonly TokenNodeType CSTR_KEYWORD = new GenericTokenNodeType("CSTR_KEYWORD");
    public static readonly TokenNodeType CTYPE_KEYWORD = new GenericTokenNodeType("CTYPE_KEYWORD");
    /// <summary>
    /// The keyword, as opposed to DATE_LITERAL. Only this one tests true against KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType DATE_KEYWORD = new GenericTokenNodeType("DATE_KEYWORD");
    public static readonly TokenNodeType DECIMAL_KEYWORD = new GenericTokenNodeType("DECIMAL_KEYWORD");
    public static readonly TokenNodeType DECLARE_KEYWORD = new GenericTokenNodeType("DECLARE_KEYWORD");
    public static readonly TokenNodeType DEFAULT_KEYWORD = new GenericTokenNodeType("DEFAULT_KEYWORD");
    public static readonly TokenNodeType DELEGATE_KEYWORD = new GenericTokenNodeType("DELEGATE_KEYWORD");
    public static readonly TokenNodeType DIM_KEYWORD = new GenericTokenNodeType("DIM_KEYWORD");
    public static readonly TokenNodeType DIRECTCAST_KEYWORD = new GenericTokenNodeType("DIRECTCAST_KEYWORD");
    public static readonly TokenNodeType DO_KEYWORD = new GenericTokenNodeType("DO_KEYWORD");
    public static readonly TokenNodeType DOUBLE_KEYWORD = new GenericTokenNodeType("DOUBLE_KEYWORD");
    public static readonly TokenNodeType EACH_KEYWORD = new GenericTokenNodeType("EACH_KEYWORD");
    public static readonly TokenNodeType ELSE_KEYWORD = new GenericTokenNodeType("ELSE_KEYWORD");
    public static readonly TokenNodeType ELSEIF_KEYWORD = new GenericTokenNodeType("ELSEIF_KEYWORD");
    /// <summary>
    /// The bare word. It is distinct from the compound END_ kinds below and from ENDIF_KEYWORD, and
    /// it is the only one of these in KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType END_KEYWORD = new GenericTokenNodeType("END_KEYWORD");
    /// <summary>
    /// A single keyword kind in KEYWORDS. It is not END_IF: a token of kind ENDIF_KEYWORD tests
    /// false against COMPOUND_END_TOKEN, and END_IF tests false against KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType ENDIF_KEYWORD = new GenericTokenNodeType("ENDIF_KEYWORD");
    public static readonly TokenNodeType ENUM_KEYWORD = new GenericTokenNodeType("ENUM_KEYWORD");
    public static readonly TokenNodeType ERASE_KEYWORD = new GenericTokenNodeType("ERASE_KEYWORD");
    public static readonly TokenNodeType ERROR_KEYWORD = new GenericTokenNodeType("ERROR_KEYWORD");
    public static readonly TokenNodeType EVENT_KEYWORD = new GenericTokenNodeType("EVENT_KEYWORD");
    public static readonly TokenNodeType EXIT_KEYWORD = new GenericTokenNodeType("EXIT_KEYWORD");
    public static readonly TokenNodeType FALSE_KEYWORD = new GenericTokenNodeType("FALSE_KEYWORD");
    public static readonly TokenNodeType FINALLY_KEYWORD = new GenericTokenNodeType("FINALLY_KEYWORD");
    public static readonly TokenNodeType FOR_KEYWORD = new GenericTokenNodeType("FOR_KEYWORD");
    public static readonly TokenNodeType FRIEND_KEYWORD = new GenericTokenNodeType("FRIEND_KEYWORD");
    public static readonly TokenNodeType FUNCTION_KEYWORD = new GenericTokenNodeType("FUNCTION_KEYWORD");
    public static readonly TokenNodeType GET_KEYWORD = new GenericTokenNodeType("GET_KEYWORD");
    public static readonly TokenNodeType GETTYPE_KEYWORD = new GenericTokenNodeType("GETTYPE_KEYWORD");
    public static readonly TokenNodeType GOSUB_KEYWORD = new GenericTokenNodeType("GOSUB_KEYWORD");
    public static readonly TokenNodeType GOTO_KEYWORD = new GenericTokenNodeType("GOTO_KEYWORD");
    public static readonly TokenNodeType HANDLES_KEYWORD = new GenericTokenNodeType("HANDLES_KEYWORD");
    public static readonly TokenNodeType IF_KEYWORD = new GenericTokenNodeType("IF_KEYWORD");
    public static readonly TokenNodeType IMPLEMENTS_KEYWORD = new GenericTokenNodeType("IMPLEMENTS_KEYWORD");
    public static readonly TokenNodeType IMPORTS_KEYWORD = new GenericTokenNodeType("IMPORTS_KEYWORD");
    public static readonly TokenNodeType IN_KEYWORD = new GenericTokenNodeType("IN_KEYWORD");
    public static readonly TokenNodeType INHERITS_KEYWORD = new GenericTokenNodeType("INHERITS_KEYWORD");
    public static readonly TokenNodeType INTEGER_KEYWORD = new GenericTokenNodeType("INTEGER_KEYWORD");
    public static readonly TokenNodeType INTERFACE_KEYWORD = new GenericTokenNodeType("INTERFACE_KEYWORD");
    /// <summary>
    /// IS_KEYWORD and ISNOT_KEYWORD are separate kinds, so the negated form is one token and not
    /// IS_KEYWORD followed by NOT_KEYWORD.
    /// </summary>
    public static readonly TokenNodeType IS_KEYWORD = new GenericTokenNodeType("IS_KEYWORD");
    public static readonly TokenNodeType LET_KEYWORD = new GenericTokenNodeType("LET_KEYWORD");
    public static readonly TokenNodeType LIB_KEYWORD = new GenericTokenNodeType("LIB_KEYWORD");
    public static readonly TokenNodeType LIKE_KEYWORD = new GenericTokenNodeType("LIKE_KEYWORD");
    public static readonly TokenNodeType LONG_KEYWORD = new GenericTokenNodeType("LONG_KEYWORD");
    public static readonly TokenNodeType LOOP_KEYWORD = new GenericTokenNodeType("LOOP_KEYWORD");
    /// <summary>
    /// ME_KEYWORD, MYBASE_KEYWORD, MYCLASS_KEYWORD and MY_KEYWORD are four distinct kinds, and all
    /// four are in KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType ME_KEYWORD = new GenericTokenNodeType("ME_KEYWORD");
    /// <summary>
    /// The operator exists only as a word kind. There is no symbol field for it among the
    /// punctuation kinds.
    /// </summary>
    public static readonly TokenNodeType MOD_KEYWORD = new GenericTokenNodeType("MOD_KEYWORD");
    public static readonly TokenNodeType MODULE_KEYWORD = new GenericTokenNodeType("MODULE_KEYWORD");
    public static readonly TokenNodeType MUSTINHERIT_KEYWORD = new GenericTokenNodeType("MUSTINHERIT_KEYWORD");
    public static readonly TokenNodeType MUSTOVERRIDE_KEYWORD = new GenericTokenNodeType("MUSTOVERRIDE_KEYWORD");
    public static readonly TokenNodeType MYBASE_KEYWORD = new GenericTokenNodeType("MYBASE_KEYWORD");
    public static readonly TokenNodeType MYCLASS_KEYWORD = new GenericTokenNodeType("MYCLASS_KEYWORD");
    public static readonly TokenNodeType NAMESPACE_KEYWORD = new GenericTokenNodeType("NAMESPACE_KEYWORD");
    public static readonly TokenNodeType NEW_KEYWORD = new GenericTokenNodeType("NEW_KEYWORD");
    public static readonly TokenNodeType NEXT_KEYWORD = new GenericTokenNodeType("NEXT_KEYWORD");
    public static readonly TokenNodeType NOT_KEYWORD = new GenericTokenNodeType("NOT_KEYWORD");
    public static readonly TokenNodeType NOTHING_KEYWORD = new GenericTokenNodeType("NOTHING_KEYWORD");
    public static readonly TokenNodeType NOTINHERITABLE_KEYWORD = new GenericTokenNodeType("NOTINHERITABLE_KEYWORD");
    public static readonly TokenNodeType NOTOVERRIDABLE_KEYWORD = new GenericTokenNodeType("NOTOVERRIDABLE_KEYWORD");
    public static readonly TokenNodeType OBJECT_KEYWORD = new GenericTokenNodeType("OBJECT_KEYWORD");
    public static readonly TokenNodeType ON_KEYWORD = new GenericTokenNodeType("ON_KEYWORD");
    public static readonly TokenNodeType OPTION_KEYWORD = new GenericTokenNodeType("OPTION_KEYWORD");
    public static readonly TokenNodeType OPTIONAL_KEYWORD = new GenericTokenNodeType("OPTIONAL_KEYWORD");
    /// <summary>
    /// There is a word kind for OR but no OR symbol field, unlike AND and XOR, which have both.
    /// </summary>
    public static readonly TokenNodeType OR_KEYWORD = new GenericTokenNodeType("OR_KEYWORD");
    public static readonly TokenNodeType ORELSE_KEYWORD = new GenericTokenNodeType("ORELSE_KEYWORD");
    public static readonly TokenNodeType OVERLOADS_KEYWORD = new GenericTokenNodeType("OVERLOADS_KEYWORD");
    public static readonly TokenNodeType OVERRIDABLE_KEYWORD = new GenericTokenNodeType("OVERRIDABLE_KEYWORD");
    public static readonly TokenNodeType OVERRIDES_KEYWORD = new GenericTokenNodeType("OVERRIDES_KEYWORD");
    public static readonly TokenNodeType PARAMARRAY_KEYWORD = new GenericTokenNodeType("PARAMARRAY_KEYWORD");
    public static readonly TokenNodeType PRESERVE_KEYWORD = new GenericTokenNodeType("PRESERVE_KEYWORD");
    public static readonly TokenNodeType PRIVATE_KEYWORD = new GenericTokenNodeType("PRIVATE_KEYWORD");
    public static readonly TokenNodeType PROPERTY_KEYWORD = new GenericTokenNodeType("PROPERTY_KEYWORD");
    public static readonly TokenNodeType PROTECTED_KEYWORD = new GenericTokenNodeType("PROTECTED_KEYWORD");
    public static readonly TokenNodeType PUBLIC_KEYWORD = new GenericTokenNodeType("PUBLIC_KEYWORD");
    public static readonly TokenNodeType RAISEEVENT_KEYWORD = new GenericTokenNodeType("RAISEEVENT_KEYWORD");
    public static readonly TokenNodeType READONLY_KEYWORD = new GenericTokenNodeType("READONLY_KEYWORD");
    public static readonly TokenNodeType REDIM_KEYWORD = new GenericTokenNodeType("REDIM_KEYWORD");
    /// <summary>
    /// REM_KEYWORD is an ordinary keyword kind that builds a VBToken. Only COMMENT builds a Comment
    /// leaf, so the two kinds yield different leaf classes.
    /// </summary>
    public static readonly TokenNodeType REM_KEYWORD = new GenericTokenNodeType("REM_KEYWORD");
    public static readonly TokenNodeType REMOVEHANDLER_KEYWORD = new GenericTokenNodeType("REMOVEHANDLER_KEYWORD");
    public static readonly TokenNodeType RESUME_KEYWORD = new GenericTokenNodeType("RESUME_KEYWORD");
    public static readonly TokenNodeType RETURN_KEYWORD = new GenericTokenNodeType("RETURN_KEYWORD");
    public static readonly TokenNodeType SELECT_KEYWORD = new GenericTokenNodeType("SELECT_KEYWORD");
    public static readonly TokenNodeType SET_KEYWORD = new GenericTokenNodeType("SET_KEYWORD");
    public static readonly TokenNodeType SHADOWS_KEYWORD = new GenericTokenNodeType("SHADOWS_KEYWORD");
    public static readonly TokenNodeType SHARED_KEYWORD = new GenericTokenNodeType("SHARED_KEYWORD");
    public static readonly TokenNodeType SHORT_KEYWORD = new GenericTokenNodeType("SHORT_KEYWORD");
    public static readonly TokenNodeType SINGLE_KEYWORD = new GenericTokenNodeType("SINGLE_KEYWORD");
    public static readonly TokenNodeType STATIC_KEYWORD = new GenericTokenNodeType("STATIC_KEYWORD");
    public static readonly TokenNodeType STEP_KEYWORD = new GenericTokenNodeType("STEP_KEYWORD");
    public static readonly TokenNodeType STOP_KEYWORD = new GenericTokenNodeType("STOP_KEYWORD");
    public static readonly TokenNodeType STRING_KEYWORD = new GenericTokenNodeType("STRING_KEYWORD");
    public static readonly TokenNodeType STRUCTURE_KEYWORD = new GenericTokenNodeType("STRUCTURE_KEYWORD");
    public static readonly TokenNodeType SUB_KEYWORD = new GenericTokenNodeType("SUB_KEYWORD");
    public static readonly TokenNodeType SYNCLOCK_KEYWORD = new GenericTokenNodeType("SYNCLOCK_KEYWORD");
    public static readonly TokenNodeType THEN_KEYWORD = new GenericTokenNodeType("THEN_KEYWORD");
    public static readonly TokenNodeType THROW_KEYWORD = new GenericTokenNodeType("THROW_KEYWORD");
    public static readonly TokenNodeType TO_KEYWORD = new GenericTokenNodeType("TO_KEYWORD");
    public static readonly TokenNodeType TRUE_KEYWORD = new GenericTokenNodeType("TRUE_KEYWORD");
    public static readonly TokenNodeType TRY_KEYWORD = new GenericTokenNodeType("TRY_KEYWORD");
    public static readonly TokenNodeType TYPEOF_KEYWORD = new GenericTokenNodeType("TYPEOF_KEYWORD");
    public static readonly TokenNodeType UNICODE_KEYWORD = new GenericTokenNodeType("UNICODE_KEYWORD");
    public static readonly TokenNodeType UNTIL_KEYWORD = new GenericTokenNodeType("UNTIL_KEYWORD");
    public static readonly TokenNodeType VARIANT_KEYWORD = new GenericTokenNodeType("VARIANT_KEYWORD");
    /// <summary>
    /// A keyword kind in KEYWORDS. It is separate from END_WHILE, which is a compound end in
    /// COMPOUND_END_TOKEN.
    /// </summary>
    public static readonly TokenNodeType WEND_KEYWORD = new GenericTokenNodeType("WEND_KEYWORD");
    public static readonly TokenNodeType WHEN_KEYWORD = new GenericTokenNodeType("WHEN_KEYWORD");
    public static readonly TokenNodeType WHILE_KEYWORD = new GenericTokenNodeType("WHILE_KEYWORD");
    public static readonly TokenNodeType WITH_KEYWORD = new GenericTokenNodeType("WITH_KEYWORD");
    public static readonly TokenNodeType WITHEVENTS_KEYWORD = new GenericTokenNodeType("WITHEVENTS_KEYWORD");
    public static readonly TokenNodeType WRITEONLY_KEYWORD = new GenericTokenNodeType("WRITEONLY_KEYWORD");
    /// <summary>
    /// The word form of XOR. It is distinct from the symbol XOR and its compound form XOREQ.
    /// </summary>
    public static readonly TokenNodeType XOR_KEYWORD = new GenericTokenNodeType("XOR_KEYWORD");
    /// <summary>
    /// CSBYTE_KEYWORD to CULNG_KEYWORD are conversion keywords whose type keywords, SBYTE_KEYWORD
    /// to ULNG_KEYWORD, follow later.
    /// </summary>
    public static readonly TokenNodeType CSBYTE_KEYWORD = new GenericTokenNodeType("CSBYTE_KEYWORD");
    public static readonly TokenNodeType CUSHORT_KEYWORD = new GenericTokenNodeType("CUSHORT_KEYWORD");
    public static readonly TokenNodeType CUINT_KEYWORD = new GenericTokenNodeType("CUINT_KEYWORD");
    public static readonly TokenNodeType CULNG_KEYWORD = new GenericTokenNodeType("CULNG_KEYWORD");
    /// <summary>
    /// The last keyword before the group whose membership in KEYWORDS is already noted. It builds a
    /// plain VBToken like the rest.
    /// </summary>
    public static readonly TokenNodeType CUSTOM_KEYWORD = new GenericTokenNodeType("CUSTOM_KEYWORD");

    /// <summary>
    /// These kinds are also listed at the end of KEYWORDS. Any kind added here must be added there
    /// too.
    /// </summary>
    public static readonly TokenNodeType SBYTE_KEYWORD = new GenericTokenNodeType("SBYTE_KEYWORD");
    public static readonly TokenNodeType USHORT_KEYWORD = new GenericTokenNodeType("USHORT_KEYWORD");
    public static readonly TokenNodeType UINT_KEYWORD = new GenericTokenNodeType("UINT_KEYWORD");
    public static readonly TokenNodeType ULNG_KEYWORD = new GenericTokenNodeType("ULNG_KEYWORD");
    public static readonly TokenNodeType USING_KEYWORD = new GenericTokenNodeType("USING_KEYWORD");
    /// <summary>
    /// A keyword kind in KEYWORDS. It has no compound END_ counterpart.
    /// </summary>
    public static readonly TokenNodeType CONTINUE_KEYWORD = new GenericTokenNodeType("CONTINUE_KEYWORD");
    /// <summary>
    /// TRYCAST_KEYWORD, DIRECTCAST_KEYWORD and CTYPE_KEYWORD are three distinct kinds, so a caller
    /// can tell which cast form was written from the kind alone.
    /// </summary>
    public static readonly TokenNodeType TRYCAST_KEYWORD = new GenericTokenNodeType("TRYCAST_KEYWORD");
    /// <summary>
    /// An ordinary keyword kind. KEYWORDS is its only set.
    /// </summary>
    public static readonly TokenNodeType GLOBAL_KEYWORD = new GenericTokenNodeType("GLOBAL_KEYWORD");
    public static readonly TokenNodeType ISNOT_KEYWORD = new GenericTokenNodeType("ISNOT_KEYWORD");
    public static readonly TokenNodeType MY_KEYWORD = new GenericTokenNodeType("MY_KEYWORD");
    /// <summary>
    /// A modifier keyword kind. Like the other modifiers, such as SHADOWS_KEYWORD, it appears only
    /// in KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType PARTIAL_KEYWORD = new GenericTokenNodeType("PARTIAL_KEYWORD");
    /// <summary>
    /// A single keyword kind in KEYWORDS, with no symbol or compound form.
    /// </summary>
    public static readonly TokenNodeType OF_KEYWORD = new GenericTokenNodeType("OF_KEYWORD");
    /// <summary>
    /// The opening keyword. END_OPERATOR is the matching compound end, and it is in both END_ sets.
    /// </summary>
    public static readonly TokenNodeType OPERATOR_KEYWORD = new GenericTokenNodeType("OPERATOR_KEYWORD");
    /// <summary>
    /// WIDENING_KEYWORD and NARROWING_KEYWORD are both in KEYWORDS and are separate from
    /// OPERATOR_KEYWORD.
    /// </summary>
    public static readonly TokenNodeType WIDENING_KEYWORD = new GenericTokenNodeType("WIDENING_KEYWORD");
    public static readonly TokenNodeType NARROWING_KEYWORD = new GenericTokenNodeType("NARROWING_KEYWORD");
    /// <summary>
    /// ISTRUE_KEYWORD and ISFALSE_KEYWORD are not TRUE_KEYWORD or FALSE_KEYWORD. All four are
    /// distinct members of KEYWORDS.
    /// </summary>
    public static readonly TokenNodeType ISTRUE_KEYWORD = new GenericTokenNodeType("ISTRUE_KEYWORD");
    public static readonly TokenNodeType ISFALSE_KEYWORD = new GenericTokenNodeType("ISFALSE_KEYWORD");

    /// <summary>
    /// Two-word end kinds, one for each block they close. They are separate from END_KEYWORD, which
    /// stands for the word on its own. Static initializers run in textual order, so these fields
    /// must stay above the sets that list them. If a set moved above them, it would capture null
    /// entries.
    /// </summary>
    public static readonly TokenNodeType END_ADDHANDLER = new GenericTokenNodeType("END_ADDHANDLER");

    /// <summary>
    /// Closes a type, so it is in both END_DECLARATION and COMPOUND_END_TOKEN. A token of kind
    /// END_CLASS tests true against each set.
    /// </summary>
    public static readonly TokenNodeType END_CLASS = new GenericTokenNodeType("END_CLASS");

    public static readonly TokenNodeType END_ENUM = new GenericTokenNodeType("END_ENUM");

    /// <summary>
    /// END_EVENT, END_ADDHANDLER, END_REMOVEHANDLER and END_RAISEEVENT close an event and its three
    /// accessor blocks. All four are in both sets.
    /// </summary>
    public static readonly TokenNodeType END_EVENT = new GenericTokenNodeType("END_EVENT");

    public static readonly TokenNodeType END_FUNCTION = new GenericTokenNodeType("END_FUNCTION");

    /// <summary>
    /// END_GET and END_SET close property accessors. They count as declaration ends, so both are in
    /// END_DECLARATION as well as COMPOUND_END_TOKEN.
    /// </summary>
    public static readonly TokenNodeType END_GET = new GenericTokenNodeType("END_GET");

    /// <summary>
    /// A statement-block end. A token of kind END_IF tests true against COMPOUND_END_TOKEN but
    /// false against END_DECLARATION. It is also separate from ENDIF_KEYWORD.
    /// </summary>
    public static readonly TokenNodeType END_IF = new GenericTokenNodeType("END_IF");

    public static readonly TokenNodeType END_INTERFACE = new GenericTokenNodeType("END_INTERFACE");

    public static readonly TokenNodeType END_MODULE = new GenericTokenNodeType("END_MODULE");

    /// <summary>
    /// Closes a namespace, which counts as a declaration here, so it is in both sets.
    /// </summary>
    public static readonly TokenNodeType END_NAMESPACE = new GenericTokenNodeType("END_NAMESPACE");

    /// <summary>
    /// Closes a property. END_GET and END_SET close the accessors nested inside it, and all three
    /// are in both sets.
    /// </summary>
    public static readonly TokenNodeType END_PROPERTY = new GenericTokenNodeType("END_PROPERTY");

    public static readonly TokenNodeType END_RAISEEVENT = new GenericTokenNodeType("END_RAISEEVENT");

    public static readonly TokenNodeType END_REMOVEHANDLER = new GenericTokenNodeType("END_REMOVEHANDLER");

    /// <summary>
    /// A statement-block end, so it is only in COMPOUND_END_TOKEN.
    /// </summary>
    public static readonly TokenNodeType END_SELECT = new GenericTokenNodeType("END_SELECT");

    public static readonly TokenNodeType END_SET = new GenericTokenNodeType("END_SET");

    public static readonly TokenNodeType END_STRUCTURE = new GenericTokenNodeType("END_STRUCTURE");

    /// <summary>
    /// Closes a member, so it is in both sets. END_FUNCTION and END_OPERATOR are the other member
    /// ends.
    /// </summary>
    public static readonly TokenNodeType END_SUB = new GenericTokenNodeType("END_SUB");

    /// <summary>
    /// END_SYNCLOCK and END_TRY close statement blocks. They are in COMPOUND_END_TOKEN only.
    /// </summary>
    public static readonly TokenNodeType END_SYNCLOCK = new GenericTokenNodeType("END_SYNCLOCK");

    public static readonly TokenNodeType END_TRY = new GenericTokenNodeType("END_TRY");

    /// <summary>
    /// A statement-block end in COMPOUND_END_TOKEN only. WEND_KEYWORD is a separate kind, and it is
    /// in KEYWORDS instead.
    /// </summary>
    public static readonly TokenNodeType END_WHILE = new GenericTokenNodeType("END_WHILE");

    /// <summary>
    /// A statement-block end. A token of kind END_WITH tests true against COMPOUND_END_TOKEN and
    /// false against END_DECLARATION.
    /// </summary>
    public static readonly TokenNodeType END_WITH = new GenericTokenNodeType("END_WITH");

    /// <summary>
    /// Closes an operator member, so it is a declaration end and is in both sets.
    /// </summary>
    public static readonly TokenNodeType END_OPERATOR = new GenericTokenNodeType("END_OPERATOR");

    /// <summary>
    /// The last of the seven statement-block ends. With the sixteen declaration ends, it makes up
    /// the twenty-three members of COMPOUND_END_TOKEN.
    /// </summary>
    public static readonly TokenNodeType END_USING = new GenericTokenNodeType("END_USING");


    /// <summary>
    /// Only the ends that close a declaration: a type, namespace, member or accessor. END_IF,
    /// END_SELECT, END_SYNCLOCK, END_TRY, END_WHILE, END_WITH and END_USING are left out because
    /// they close statement blocks. This set is therefore a strict subset of COMPOUND_END_TOKEN. A
    /// new end kind belongs in both sets only if it closes a declaration.
    /// </summary>
    public static readonly NodeTypeSet END_DECLARATION = new NodeTypeSet(
      END_ADDHANDLER, END_CLASS, END_ENUM, END_EVENT, END_FUNCTION,
      END_GET, END_INTERFACE, END_MODULE, END_NAMESPACE, END_PROPERTY, END_RAISEEVENT,
      END_REMOVEHANDLER, END_SET, END_STRUCTURE, END_SUB, END_OPERATOR
      );

    /// <summary>
    /// Every END_ kind must be listed here, including the statement-block ends left out of
    /// END_DECLARATION. A new END_ kind that is added to the fields but not to this set will not be
    /// matched by membership tests against it.
    /// </summary>
    public static readonly NodeTypeSet COMPOUND_END_TOKEN = new NodeTypeSet(
      END_ADDHANDLER, END_CLASS, END_ENUM, END_EVENT, END_FUNCTION,
      END_GET, END_IF, END_INTERFACE, END_MODULE, END_NAMESPACE, END_PROPERTY, END_RAISEEVENT,
      END_REMOVEHANDLER, END_SELECT, END_SET, END_STRUCTURE, END_SUB, END_SYNCLOCK, END_TRY, END_WHILE,
      END_WITH, END_OPERATOR, END_USING
      );

    /// <summary>
    /// The six suffix kinds are kept apart from the punctuation kinds with similar names, such as
    /// EXCL, SHARP and AND. Because of this, a membership test can tell a type suffix from an
    /// operator or separator.
    /// </summary>
    public static readonly NodeTypeSet TYPECHARS = new NodeTypeSet(
      TYPECHAR_PERC, TYPECHAR_AND, TYPECHAR_AT, TYPECHAR_EXCL, TYPECHAR_SHARP, TYPECHAR_DOLLAR
      );

    /// <summary>
    /// Must name every *_KEYWORD field declared above. A keyword kind missing from this list is not
    /// treated as a keyword by membership tests, even though it still creates a plain token.
    /// Compound END_ kinds, type characters and operator symbols are not in this set.
    /// </summary>
    public static readonly NodeTypeSet KEYWORDS = new NodeTypeSet(
      ADDHANDLER_KEYWORD, ADDRESSOF_KEYWORD, ALIAS_KEYWORD, AND_KEYWORD, ANDALSO_KEYWORD, ANSI_KEYWORD,
      AS_KEYWORD, ASSEMBLY_KEYWORD, AUTO_KEYWORD, BOOLEAN_KEYWORD, BYREF_KEYWORD, BYTE_KEYWORD, BYVAL_KEYWORD, CALL_KEYWORD,
      CASE_KEYWORD, CATCH_KEYWORD, CBOOL_KEYWORD, CBYTE_KEYWORD, CCHAR_KEYWORD, CDATE_KEYWORD, CDBL_KEYWORD, CDEC_KEYWORD,
      CHAR_KEYWORD, CINT_KEYWORD, CLASS_KEYWORD, CLNG_KEYWORD, COBJ_KEYWORD, CONST_KEYWORD, CSHORT_KEYWORD, CSNG_KEYWORD,
      CSTR_KEYWORD, CTYPE_KEYWORD, DATE_KEYWORD, DECIMAL_KEYWORD, DECLARE_KEYWORD, DEFAULT_KEYWORD, DELEGATE_KEYWORD, DIM_KEYWORD,
      DIRECTCAST_KEYWORD, DO_KEYWORD, DOUBLE_KEYWORD, EACH_KEYWORD, ELSE_KEYWORD, ELSEIF_KEYWORD, END_KEYWORD, ENDIF_KEYWORD,
      ENUM_KEYWORD, ERASE_KEYWORD, ERROR_KEYWORD, EVENT_KEYWORD, EXIT_KEYWORD, FALSE_KEYWORD, FINALLY_KEYWORD, FOR_KEYWORD,
      FRIEND_KEYWORD, FUNCTION_KEYWORD, GET_KEYWORD, GETTYPE_KEYWORD, GOSUB_KEYWORD, GOTO_KEYWORD, HANDLES_KEYWORD, IF_KEYWORD,
      IMPLEMENTS_KEYWORD, IMPORTS_KEYWORD, IN_KEYWORD, INHERITS_KEYWORD, INTEGER_KEYWORD, INTERFACE_KEYWORD, IS_KEYWORD, LET_KEYWORD,
      LIB_KEYWORD, LIKE_KEYWORD, LONG_KEYWORD, LOOP_KEYWORD, ME_KEYWORD, MOD_KEYWORD, MODULE_KEYWORD, MUSTINHERIT_KEYWORD,
      MUSTOVERRIDE_KEYWORD, MYBASE_KEYWORD, MYCLASS_KEYWORD, NAMESPACE_KEYWORD, NEW_KEYWORD, NEXT_KEYWORD, NOT_KEYWORD, NOTHING_KEYWORD,
      NOTINHERITABLE_KEYWORD, NOTOVERRIDABLE_KEYWORD, OBJECT_KEYWORD, ON_KEYWORD, OPTION_KEYWORD, OPTIONAL_KEYWORD, OR_KEYWORD, ORELSE_KEYWORD,
      OVERLOADS_KEYWORD, OVERRIDABLE_KEYWORD, OVERRIDES_KEYWORD, PARAMARRAY_KEYWORD, PRESERVE_KEYWORD, PRIVATE_KEYWORD, PROPERTY_KEYWORD, PROTECTED_KEYWORD,
      PUBLIC_KEYWORD, RAISEEVENT_KEYWORD, READONLY_KEYWORD, REDIM_KEYWORD, REM_KEYWORD, REMOVEHANDLER_KEYWORD, RESUME_KEYWORD, RETURN_KEYWORD,
      SELECT_KEYWORD, SET_KEYWORD, SHADOWS_KEYWORD, SHARED_KEYWORD, SHORT_KEYWORD, SINGLE_KEYWORD, STATIC_KEYWORD, STEP_KEYWORD,
      STOP_KEYWORD, STRING_KEYWORD, STRUCTURE_KEYWORD, SUB_KEYWORD, SYNCLOCK_KEYWORD, THEN_KEYWORD, THROW_KEYWORD, TO_KEYWORD,
      TRUE_KEYWORD, TRY_KEYWORD, TYPEOF_KEYWORD, UNICODE_KEYWORD, UNTIL_KEYWORD, VARIANT_KEYWORD, WEND_KEYWORD, WHEN_KEYWORD,
      WHILE_KEYWORD, WITH_KEYWORD, WITHEVENTS_KEYWORD, WRITEONLY_KEYWORD, XOR_KEYWORD, CSBYTE_KEYWORD, CUSHORT_KEYWORD, CUINT_KEYWORD, CULNG_KEYWORD, 
      CUSTOM_KEYWORD, SBYTE_KEYWORD, USHORT_KEYWORD, UINT_KEYWORD, ULNG_KEYWORD, USING_KEYWORD, CONTINUE_KEYWORD, TRYCAST_KEYWORD, GLOBAL_KEYWORD, ISNOT_KEYWORD,
      MY_KEYWORD, PARTIAL_KEYWORD, OF_KEYWORD, OPERATOR_KEYWORD, WIDENING_KEYWORD, NARROWING_KEYWORD, ISTRUE_KEYWORD, ISFALSE_KEYWORD
      );

    /// <summary>
    /// A private constructor keeps this class a holder for the static kinds only, so it is never
    /// instantiated.
    /// </summary>
    private VBTokenType()
    {
    }
  }
}
