/*
 * Gives each grammar construct or parser message a constant that holds a resource key. Related
 * constructs share one key, so they report one message: for example, every statement kind maps to
 * "IDS_STATEMENT" and every expression kind to "IDS_EXPRESSION". The values match keys that
 * ParsingMessages and ParserResources read from the parsing resources. Because the fields are
 * const, their values are compiled into the code that uses them, so a change here reaches other
 * assemblies only after they are rebuilt.
 */
namespace JetBrains.MelbeTra.Parsing
{
    public sealed class ParserMessages
    {
            /// <summary>
            /// This is a format-string key, and ParserResources.GetExpectedMessage fills in one
            /// symbol.
            /// </summary>
            public const string IDS_EXPECTED_SYMBOL = "IDS_EXPECTED_SYMBOL";

            /// <summary>
            /// The two-argument GetExpectedMessage fills in both symbols.
            /// </summary>
            public const string IDS_EXPECTED_TWO_SYMBOLS = "IDS_EXPECTED_TWO_SYMBOLS";

            /// <summary>
            /// ParserResources reads this and the next key once, in its static constructor, and
            /// caches the texts.
            /// </summary>
            public const string IDS_UNEXPECTED_TOKEN = "IDS_UNEXPECTED_TOKEN";

            public const string IDS_UNEXPECTED_EOF = "IDS_UNEXPECTED_EOF";

            /// <summary>
            /// The constants from here through IDS_GOTO_STATEMENT share the statement key, which
            /// ParsingMessages.GetStatement also reads.
            /// </summary>
            public const string IDS_DECLARATION_OR_EXPRESSION_OR_LABEL_STATEMENT = "IDS_STATEMENT";

            public const string IDS_SWITCH_LABEL_STATEMENT = "IDS_STATEMENT";

            public const string IDS_EMBEDDED_STATEMENT_NO_IDENTIFIER = "IDS_STATEMENT";

            public const string IDS_DECLARATION_STATEMENT = "IDS_STATEMENT";

            public const string IDS_STATEMENT_AUX = "IDS_STATEMENT";

            public const string IDS_JUMP_STATEMENT_AUX = "IDS_STATEMENT";

            public const string IDS_SELECTION_STATEMENT_AUX = "IDS_STATEMENT";

            public const string IDS_ITERATION_STATEMENT_AUX = "IDS_STATEMENT";

            public const string IDS_GOTO_CASE_STATEMENT = "IDS_STATEMENT";

            public const string IDS_GOTO_STATEMENT = "IDS_STATEMENT";

            /// <summary>
            /// The expression constructs down to IDS_PROPERTY_ASSIGNMENT share the key that
            /// ParsingMessages.GetExpression reads.
            /// </summary>
            public const string IDS_UNARY_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_PRIMARY_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_LITERAL_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_CREATION_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_REFERENCE_EXPRESSION = "IDS_EXPRESSION";

            public const string IDS_ARRAY_CREATION_AUX = "IDS_EXPRESSION";

            public const string IDS_ASSIGNMENT_OPERATOR_AUX = "IDS_EXPRESSION";

            public const string IDS_PROPERTY_ASSIGNMENT = "IDS_EXPRESSION";

            /// <summary>
            /// The member-declaration variants share one key, and the type-declaration variants
            /// below share another.
            /// </summary>
            public const string IDS_CLASS_MEMBER_DECLARATION_AUX = "IDS_TYPE_MEMBER_DECLARATION";

            public const string IDS_THE_M_P_I_DECLARATION_AUX = "IDS_TYPE_MEMBER_DECLARATION";

            public const string IDS_THE_M_P_DECLARATION_AUX = "IDS_TYPE_MEMBER_DECLARATION";

            public const string IDS_STRUCT_MEMBER_DECLARATION = "IDS_TYPE_MEMBER_DECLARATION";

            public const string IDS_CLASS_MEMBER_DECLARATION = "IDS_TYPE_MEMBER_DECLARATION";

            public const string IDS_TYPE_DECLARATION = "IDS_TYPE_DECLARATION";

            public const string IDS_TYPE_DECLARATION_AUX = "IDS_TYPE_DECLARATION";

            public const string IDS_MEMBER_OWNER_DECLARATION = "IDS_TYPE_DECLARATION";

            public const string IDS_NAMESPACE_MEMBER_DECLARATION_AUX = "IDS_NAMESPACE_MEMBER_DECLARATION";

            public const string IDS_EXCEPTION_DECLARATION_AUX = "IDS_EXCEPTION_DECLARATION";

            public const string IDS_FOREACH_VARIABLE_DECLARATION = "IDS_FOREACH_VARIABLE_DECLARATION";

            /// <summary>
            /// The double underscore is part of the key, and ParsingMessages.GetIdentifier reads
            /// the same string.
            /// </summary>
            public const string IDS__IDENTIFIER = "IDS__IDENTIFIER";

            public const string IDS_PREDEFINED_TYPE_REFERENCE = "IDS_PREDEFINED_TYPE_REFERENCE";

            /// <summary>
            /// Declared and plain type usages share the key that GetTypeUsage reads.
            /// </summary>
            public const string IDS_DECLARED_TYPE_USAGE = "IDS_TYPE_USAGE";

            public const string IDS_TYPE_USAGE = "IDS_TYPE_USAGE";

            /// <summary>
            /// This constant and the next four share one value, so messages built from them cannot
            /// be told apart.
            /// </summary>
            public const string IDS_TYPE_CONSTRUCTOR = "!?!?";

            public const string IDS_RANK_SPECIFIER = "!?!?";

            public const string IDS_NUMERIC_TYPE = "!?!?";

            public const string IDS_INTEGRAL_TYPE = "!?!?";

            public const string IDS_FLOATING_POINT_TYPE = "!?!?";

            public const string IDS_SIGN_OPERATOR_SIGN = "IDS_SIGN_OPERATOR_SIGN";

            public const string IDS_FUNCTION_BODY = "IDS_FUNCTION_BODY";

            /// <summary>
            /// A block reports the function-body message.
            /// </summary>
            public const string IDS_BLOCK = "IDS_FUNCTION_BODY";

            public const string IDS_ARGUMENT = "IDS_ARGUMENT";

            public const string IDS_VARIABLE_INITIALIZER = "IDS_VARIABLE_INITIALIZER";

            public const string IDS_RESOURCE_ACQUISITION = "IDS_RESOURCE_ACQUISITION";

            /// <summary>
            /// These last three also share the value of IDS_TYPE_CONSTRUCTOR.
            /// </summary>
            public const string IDS_MODIFIERS_LIST = "!?!?";

            public const string IDS_FOR_INITIALIZER = "!?!?";

            public const string IDS_SWITCH_LABEL = "!?!?";


        /// <summary>
        /// Private, so the class serves only as a holder of constants.
        /// </summary>
        private ParserMessages()
        {
        }
    }
}
