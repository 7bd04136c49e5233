/*
 * Holds the numeric codes of C# lexer tokens as short constants in an abstract class with a
 * protected constructor, so it is used only through its constants. Tree nodes read a child's type
 * field and compare it with these values, as SwitchStatementStub and TryStatementStub do in
 * GetChildRole and in their Set walks. Their switch statements use these names as case labels, so
 * the values must stay compile-time constants. Codes group by kind: identifiers and literals at
 * the bottom, keywords 12 to 88, then punctuation and operators from 89 to 135.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    /// <summary>
    /// Numeric codes of the C# token kinds, stored as short and compared against a node's type
    /// field; node classes match these by value, so changing a number changes how existing trees
    /// are classified.
    /// </summary>
    public abstract class TokenType
    {
        /// <summary>
        /// The constants are listed alphabetically, not by value; look values up by name.
        /// </summary>
        public const short ABSTRACT_KEYWORD = 12;

        /// <summary>
        /// The single-character binary operators run from 105 to 112, PLUS through PERC; doubled
        /// and comparison forms follow from 113 to 122.
        /// </summary>
        public const short AND = 109;

        public const short ANDAND = 117;

        /// <summary>
        /// Compound assignments occupy 124 to 133, with PLUSEQ first and GTGTEQ last.
        /// </summary>
        public const short ANDEQ = 128;

        /// <summary>
        /// ARROW, 134, and BAD_CHARACTER, 135, are the highest codes named here.
        /// </summary>
        public const short ARROW = 134;

        public const short ASTERISK = 107;

        public const short ASTERISKEQ = 126;

        public const short AS_KEYWORD = 13;

        /// <summary>
        /// Code used for input the lexer could not classify.
        /// </summary>
        public const short BAD_CHARACTER = 135;

        public const short BASE_KEYWORD = 14;

        public const short BOOL_KEYWORD = 15;

        public const short BREAK_KEYWORD = 16;

        public const short BYTE_KEYWORD = 17;

        public const short CASE_KEYWORD = 18;

        public const short CATCH_KEYWORD = 19;

        public const short CHARACTER_LITERAL = 10;

        public const short CHAR_KEYWORD = 20;

        public const short CHECKED_KEYWORD = 21;

        public const short CLASS_KEYWORD = 22;

        public const short COLON = 104;

        public const short COMMA = 96;

        public const short CONST_KEYWORD = 23;

        public const short CONTINUE_KEYWORD = 24;

        public const short DECIMAL_KEYWORD = 25;

        public const short DEFAULT_KEYWORD = 26;

        public const short DELEGATE_KEYWORD = 27;

        public const short DIV = 108;

        public const short DIVEQ = 127;

        public const short DOT = 97;

        /// <summary>
        /// Keyword values follow alphabetical keyword order, so DO is 28 and DOUBLE is 29. By
        /// constant name, though, DOUBLE_KEYWORD sorts first because the letter U comes before the
        /// underscore, which is why the two appear reversed here.
        /// </summary>
        public const short DOUBLE_KEYWORD = 29;

        public const short DO_KEYWORD = 28;

        public const short ELSE_KEYWORD = 30;

        public const short ENUM_KEYWORD = 31;

        public const short EQ = 98;

        public const short EQEQ = 113;

        public const short EVENT_KEYWORD = 32;

        public const short EXCL = 101;

        public const short EXPLICIT_KEYWORD = 33;

        public const short EXTERN_KEYWORD = 34;

        public const short FALSE_KEYWORD = 35;

        public const short FINALLY_KEYWORD = 36;

        public const short FIXED_KEYWORD = 37;

        public const short FLOAT_KEYWORD = 38;

        public const short FLOAT_LITERAL = 8;

        public const short FOREACH_KEYWORD = 40;

        public const short FOR_KEYWORD = 39;

        public const short GE = 115;

        public const short GOTO_KEYWORD = 41;

        public const short GT = 99;

        public const short GTGT = 122;

        public const short GTGTEQ = 133;

        /// <summary>
        /// Identifiers and literals take the low codes below the keywords.
        /// </summary>
        public const short IDENTIFIER = 5;

        public const short IF_KEYWORD = 42;

        public const short IMPLICIT_KEYWORD = 43;

        public const short INTEGER_LITERAL = 6;

        public const short INTERFACE_KEYWORD = 46;

        public const short INTERNAL_KEYWORD = 47;

        /// <summary>
        /// The same effect applies to IN, 44, and INT, 45, which are listed in reverse.
        /// </summary>
        public const short INT_KEYWORD = 45;

        public const short IN_KEYWORD = 44;

        public const short IS_KEYWORD = 48;

        /// <summary>
        /// Brackets take paired codes starting at 89: parentheses 89 and 90, braces 91 and 92,
        /// square brackets 93 and 94. Separators and single-character operators follow, up to COLON
        /// at 104.
        /// </summary>
        public const short LBRACE = 91;

        public const short LBRACKET = 93;

        public const short LE = 114;

        public const short LOCK_KEYWORD = 49;

        public const short LONG_KEYWORD = 50;

        /// <summary>
        /// SwitchStatementStub expects 73, then 89, then a condition node, then 90. A child of any
        /// other type at one of those positions makes its Set methods stop without editing.
        /// </summary>
        public const short LPARENTH = 89;

        public const short LT = 100;

        public const short LTLT = 121;

        public const short LTLTEQ = 132;

        public const short MINUS = 106;

        public const short MINUSEQ = 125;

        public const short MINUSMINUS = 120;

        public const short NAMESPACE_KEYWORD = 51;

        public const short NE = 116;

        public const short NEW_KEYWORD = 52;

        public const short NULL_KEYWORD = 53;

        public const short OBJECT_KEYWORD = 54;

        public const short OPERATOR_KEYWORD = 55;

        public const short OR = 110;

        public const short OREQ = 129;

        public const short OROR = 118;

        public const short OUT_KEYWORD = 56;

        public const short OVERRIDE_KEYWORD = 57;

        public const short PARAMS_KEYWORD = 58;

        public const short PERC = 112;

        public const short PERCEQ = 131;

        public const short PLUS = 105;

        public const short PLUSEQ = 124;

        public const short PLUSPLUS = 119;

        public const short PRIVATE_KEYWORD = 59;

        public const short PROTECTED_KEYWORD = 60;

        public const short PUBLIC_KEYWORD = 61;

        public const short QUEST = 103;

        public const short RBRACE = 92;

        public const short RBRACKET = 94;

        public const short READONLY_KEYWORD = 62;

        public const short REF_KEYWORD = 63;

        public const short RETURN_KEYWORD = 64;

        public const short RPARENTH = 90;

        public const short SBYTE_KEYWORD = 65;

        public const short SEALED_KEYWORD = 66;

        public const short SEMICOLON = 95;

        public const short SHORT_KEYWORD = 67;

        public const short SIZEOF_KEYWORD = 68;

        public const short STACKALLOC_KEYWORD = 69;

        public const short STATIC_KEYWORD = 70;

        public const short STRING_KEYWORD = 71;

        public const short STRING_LITERAL = 11;

        public const short STRUCT_KEYWORD = 72;

        /// <summary>
        /// This is the first value SwitchStatementStub checks. If the first child has another type,
        /// SetBlock and SetCondition return null.
        /// </summary>
        public const short SWITCH_KEYWORD = 73;

        /// <summary>
        /// This is the only token ThisExpressionStub gives a role. Its own node type, 264, lies
        /// above LAST_TYPE, so the token code and the node code cannot be confused.
        /// </summary>
        public const short THIS_KEYWORD = 74;

        public const short THROW_KEYWORD = 75;

        public const short TILDE = 102;

        public const short TRUE_KEYWORD = 76;

        /// <summary>
        /// TryStatementStub requires 77 as the first child before any positional role lookup or Set
        /// walk continues. It matches FINALLY_KEYWORD, 36, only after the catch clauses.
        /// </summary>
        public const short TRY_KEYWORD = 77;

        public const short TYPEOF_KEYWORD = 78;

        public const short UINT_KEYWORD = 79;

        public const short ULONG_KEYWORD = 80;

        public const short UNCHECKED_KEYWORD = 81;

        public const short UNSAFE_KEYWORD = 82;

        public const short USHORT_KEYWORD = 83;

        public const short USING_KEYWORD = 84;

        public const short VIRTUAL_KEYWORD = 85;

        public const short VOID_KEYWORD = 86;

        public const short VOLATILE_KEYWORD = 87;

        public const short WHILE_KEYWORD = 88;

        public const short XOR = 111;

        public const short XOREQ = 130;

        /// <summary>
        /// Every code listed lies between FIRST_TYPE and LAST_TYPE inclusive; codes above
        /// LAST_TYPE, such as 179 or 264, are node types.
        /// </summary>
        public const short FIRST_TYPE = 1;

        /// <summary>
        /// The range reaches 161 even though the highest code named here is 135, so values 136 to
        /// 161 fall inside the token range without a named constant.
        /// </summary>
        public const short LAST_TYPE = 161;
        #region Constructors and Destructors

        /// <summary>
        /// Protected so the class is used only as a holder of constants.
        /// </summary>
        protected TokenType()
        {
        }

        #endregion
    }
}
