/*
 * Defines the composite node types for the Visual Basic syntax tree, with one public static field
 * per kind of node. Each field except ERROR_ELEMENT and its two aliases points at the single
 * INSTANCE of a private nested subclass of CompositeNodeType. That subclass passes a name string
 * to its base constructor, reports LanguageType.VBASIC, and builds a fresh tree element from
 * Create. ElementType's static field initializers read each nested INSTANCE, so once those fields
 * are set, every node type object already exists.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.ProjectModel;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Abstract with a protected constructor, so the class itself is never instantiated here; it
	/// serves only as a holder for the shared node type objects. Because every nested class is
	/// private, outside code reaches the node types only through the CompositeNodeType and NodeType
	/// fields declared below.
	/// </summary>
	public abstract class ElementType
	{
		/// <summary>
		/// The error node type is taken from ErrorElement.NODE_TYPE rather than from a nested class
		/// here. It must stay first: static initializers run in textual order, and the two alias
		/// fields further down read this field while the class initializes. If either alias moved
		/// above this line, it would copy null.
		/// </summary>
		public static readonly CompositeNodeType ERROR_ELEMENT = ErrorElement.NODE_TYPE;
		/// <summary>
		/// Each field holds the same object as the matching nested INSTANCE, so a field and its
		/// nested class always name one shared node type. The field name matches the string that
		/// nested class passes to its base constructor, here ACCESSOR_DECLARATION.
		/// </summary>
		public static readonly CompositeNodeType ACCESSOR_DECLARATION = ACCESSOR_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ADD_HANDLER_STATEMENT = ADD_HANDLER_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ADDITIVE_EXPRESSION = ADDITIVE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ADDRESS_OF_EXPRESSION = ADDRESS_OF_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ALIAS_CLAUSE = ALIAS_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARGUMENT_LIST = ARGUMENT_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_BOUND = ARRAY_BOUND_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_CREATION_EXPRESSION = ARRAY_CREATION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_ELEMENT_INITIALIZER = ARRAY_ELEMENT_INITIALIZER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_MODIFIERS_LIST = ARRAY_MODIFIERS_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_RANK_MODIFIER = ARRAY_RANK_MODIFIER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ARRAY_SIZE_MODIFIER = ARRAY_SIZE_MODIFIER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ASSIGNMENT_STATEMENT = ASSIGNMENT_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ATTRIBUTE = ATTRIBUTE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ATTRIBUTE_LIST = ATTRIBUTE_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ATTRIBUTE_TARGET = ATTRIBUTE_TARGET_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType BLOCK = BLOCK_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType BUILT_IN_TYPE_NAME_EXPRESSION = BUILT_IN_TYPE_NAME_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CASE_CLAUSE = CASE_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CASE_STATEMENT = CASE_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CAST_EXPRESSION = CAST_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CATCH_STATEMENT = CATCH_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CATCH_VARIABLE_DECLARATION = CATCH_VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CHARSET_MODIFIER = CHARSET_MODIFIER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CLASS_BASE_CLAUSE = CLASS_BASE_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CLASS_DECLARATION = CLASS_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CONCATENATION_EXPRESSION = CONCATENATION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CONST_PREPROCESSOR_DIRECTIVE = CONST_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CONSTANT_DECLARATION = CONSTANT_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CONSTRUCTOR_DECLARATION = CONSTRUCTOR_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType CONTINUE_STATEMENT = CONTINUE_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType DELEGATE_DECLARATION = DELEGATE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType DICTIONARY_ACCESS_EXPRESSION = DICTIONARY_ACCESS_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType DO_LOOP_STATEMENT = DO_LOOP_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ELSE_IF_PREPROCESSOR_DIRECTIVE = ELSE_IF_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ELSE_IF_STATEMENT = ELSE_IF_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ELSE_PREPROCESSOR_DIRECTIVE = ELSE_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ELSE_STATEMENT = ELSE_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EMPTY_ARGUMENT = EMPTY_ARGUMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE = END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType END_IF_PREPROCESSOR_DIRECTIVE = END_IF_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType END_REGION_PREPROCESSOR_DIRECTIVE = END_REGION_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType END_STATEMENT = END_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ENUM_DECLARATION = ENUM_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ENUM_MEMBER_DECLARATION = ENUM_MEMBER_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ERASE_STATEMENT = ERASE_STATEMENT_INTERNAL.INSTANCE;
		/// <summary>
		/// ERROR_STATEMENT is separate from ERROR_ELEMENT: it has its own nested class and creates
		/// ErrorStatementStub, while ERROR_ELEMENT comes from ErrorElement.NODE_TYPE.
		/// </summary>
		public static readonly CompositeNodeType ERROR_STATEMENT = ERROR_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EVENT_DECLARATION = EVENT_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EVENT_SPECIFIER = EVENT_SPECIFIER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EXIT_STATEMENT = EXIT_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EXPONENTIATION_EXPRESSION = EXPONENTIATION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EXTERNAL_FUNCTION_DECLARATION = EXTERNAL_FUNCTION_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE = EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType EXTERNAL_SUB_DECLARATION = EXTERNAL_SUB_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType FINALLY_STATEMENT = FINALLY_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType FOR_EACH_STATEMENT = FOR_EACH_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType FOR_STATEMENT = FOR_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType FUNCTION_DECLARATION = FUNCTION_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType GET_TYPE_EXPRESSION = GET_TYPE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType GOTO_STATEMENT = GOTO_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType HANDLES_CLAUSE = HANDLES_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IF_PREPROCESSOR_DIRECTIVE = IF_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IF_STATEMENT = IF_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IMPLEMENTS_CLAUSE = IMPLEMENTS_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IMPORT_ALIAS_CLAUSE = IMPORT_ALIAS_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IMPORT_DIRECTIVE = IMPORT_DIRECTIVE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IMPORT_DIRECTIVES_SECTION = IMPORT_DIRECTIVES_SECTION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IMPORT_NAMESPACE_CLAUSE = IMPORT_NAMESPACE_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType INDEX_EXPRESSION = INDEX_EXPRESSION_INTERNAL.INSTANCE;
		/// <summary>
		/// The nested class behind this field is named INSTANCE_EXPRESSION_INTERNAL, and its
		/// singleton field is also called INSTANCE, so the right side reads as INSTANCE twice; it
		/// follows the same pattern as every other field.
		/// </summary>
		public static readonly CompositeNodeType INSTANCE_EXPRESSION = INSTANCE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType INTEGER_DIVISION_EXPRESSION = INTEGER_DIVISION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType INTERFACE_BASE_CLAUSE = INTERFACE_BASE_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType INTERFACE_DECLARATION = INTERFACE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType INVOCATION_STATEMENT = INVOCATION_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IS_EXPRESSION = IS_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType IS_NOT_EXPRESSION = IS_NOT_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LABEL_DECLARATION = LABEL_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LABEL_NAME = LABEL_NAME_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LABEL_STATEMENT = LABEL_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LIBRARY_CLAUSE = LIBRARY_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LIKE_EXPRESSION = LIKE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LITERAL_EXPRESSION = LITERAL_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOCAL_DECLARATION_LIST = LOCAL_DECLARATION_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOCAL_DECLARATION_STATEMENT = LOCAL_DECLARATION_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOCAL_VARIABLE_DECLARATION = LOCAL_VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOGICAL_AND_EXPRESSION = LOGICAL_AND_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOGICAL_NOT_EXPRESSION = LOGICAL_NOT_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOGICAL_OR_EXPRESSION = LOGICAL_OR_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOGICAL_XOR_EXPRESSION = LOGICAL_XOR_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType LOOP_CONTROL_VARIABLE_DECLARATION = LOOP_CONTROL_VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MODIFIER_LIST = MODIFIER_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MODULE_DECLARATION = MODULE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MODULUS_EXPRESSION = MODULUS_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MULTIPLE_CONSTANT_DECLARATION = MULTIPLE_CONSTANT_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MULTIPLE_VARIABLE_DECLARATION = MULTIPLE_VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType MULTIPLICATIVE_EXPRESSION = MULTIPLICATIVE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType NAMED_ARGUMENT = NAMED_ARGUMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType NAMESPACE_DECLARATION = NAMESPACE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType NAMESPACE_PREFIX_EXPRESSION = NAMESPACE_PREFIX_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType NEXT_CLAUSE = NEXT_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType OBJECT_CREATION_EXPRESSION = OBJECT_CREATION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType ON_ERROR_STATEMENT = ON_ERROR_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType OPERATOR_DECLARATION = OPERATOR_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType OPTION_STATEMENT = OPTION_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType OPTION_STATEMENTS_SECTION = OPTION_STATEMENTS_SECTION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType OWNER_QUALIFICATION = OWNER_QUALIFICATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PARAMETER_DECLARATION = PARAMETER_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PARAMETER_LIST = PARAMETER_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PARENTHESIZED_EXPRESSION = PARENTHESIZED_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType POSITIONAL_ARGUMENT = POSITIONAL_ARGUMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PREDEFINED_DECLARED_TYPE_USAGE = PREDEFINED_DECLARED_TYPE_USAGE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PREDEFINED_TYPE_USAGE = PREDEFINED_TYPE_USAGE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType PROPERTY_DECLARATION = PROPERTY_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType RAISE_EVENT_STATEMENT = RAISE_EVENT_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REDIM_CLAUSE = REDIM_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REDIM_STATEMENT = REDIM_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REFERENCE_EXPRESSION = REFERENCE_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REFERENCE_NAME = REFERENCE_NAME_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REGION_PREPROCESSOR_DIRECTIVE = REGION_PREPROCESSOR_DIRECTIVE_INTERNAL.INSTANCE;
		/// <summary>
		/// Typed as NodeType rather than CompositeNodeType and bound to the same object as
		/// ERROR_ELEMENT, so any check against this field matches error nodes. It is read after
		/// ERROR_ELEMENT has been assigned only because it sits below it in the file.
		/// </summary>
		public static readonly NodeType _REGULAR_TYPE_MEMBER_DECLARATION_AUX_ERROR = ERROR_ELEMENT;
		public static readonly CompositeNodeType RELATIONAL_EXPRESSION = RELATIONAL_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType REMOVE_HANDLER_STATEMENT = REMOVE_HANDLER_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType RESUME_STATEMENT = RESUME_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType RETURN_STATEMENT = RETURN_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType SELECT_STATEMENT = SELECT_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType SHIFT_EXPRESSION = SHIFT_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType STOP_STATEMENT = STOP_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType STRUCTURE_DECLARATION = STRUCTURE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType SUB_DECLARATION = SUB_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType SYNC_LOCK_STATEMENT = SYNC_LOCK_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType THROW_STATEMENT = THROW_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TRY_STATEMENT = TRY_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_ARGUMENT_LIST = TYPE_ARGUMENT_LIST_INTERNAL.INSTANCE;
		/// <summary>
		/// A second alias of ERROR_ELEMENT, also typed NodeType; like the one above, it relies on
		/// textual initialization order to see a non-null ERROR_ELEMENT.
		/// </summary>
		public static readonly NodeType _TYPE_DECLARATION_AUX_ERROR = ERROR_ELEMENT;
		public static readonly CompositeNodeType TYPE_IMPLEMENTS_CLAUSE = TYPE_IMPLEMENTS_CLAUSE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_OF_IS_EXPRESSION = TYPE_OF_IS_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_PARAMETER_CONSTRAINT = TYPE_PARAMETER_CONSTRAINT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_PARAMETER_CONSTRAINT_LIST = TYPE_PARAMETER_CONSTRAINT_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_PARAMETER_DECLARATION = TYPE_PARAMETER_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType TYPE_PARAMETER_LIST = TYPE_PARAMETER_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType UNARY_NEGATION_EXPRESSION = UNARY_NEGATION_EXPRESSION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType USER_DECLARED_TYPE_USAGE = USER_DECLARED_TYPE_USAGE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType USER_TYPE_USAGE = USER_TYPE_USAGE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType USING_STATEMENT = USING_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType USING_VARIABLE_DECLARATION = USING_VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		/// <summary>
		/// V_B_FILE and V_B_IDENTIFIER keep the letters of their names split by underscores; the
		/// elements they create are VBFile and VBIdentifier.
		/// </summary>
		public static readonly CompositeNodeType V_B_FILE = V_B_FILE_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType V_B_IDENTIFIER = V_B_IDENTIFIER_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType VARIABLE_DECLARATION = VARIABLE_DECLARATION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType VARIABLE_DECLARATION_LIST = VARIABLE_DECLARATION_LIST_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType WHILE_STATEMENT = WHILE_STATEMENT_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType WHILE_UNTIL_CONDITION = WHILE_UNTIL_CONDITION_INTERNAL.INSTANCE;
		public static readonly CompositeNodeType WITH_STATEMENT = WITH_STATEMENT_INTERNAL.INSTANCE;
		/// <summary>
		/// Protected, so only subclasses can call it; together with the abstract modifier this
		/// keeps ElementType from being created directly.
		/// </summary>
		protected ElementType()
		{
		}
		/// <summary>
		/// Nested type for accessor declarations. Like every nested class below, it has a private
		/// constructor, a LanguageType override, a Create override and a static INSTANCE field. The
		/// private constructor means the INSTANCE initializer is the only place an object of this
		/// class is made.
		/// </summary>
		private class ACCESSOR_DECLARATION_INTERNAL : CompositeNodeType
		{
			/// <summary>
			/// The string passed to the base constructor is the same text as the public field name
			/// ACCESSOR_DECLARATION.
			/// </summary>
			private ACCESSOR_DECLARATION_INTERNAL() : base("ACCESSOR_DECLARATION")
			{
			}
			/// <summary>
			/// Fixed to LanguageType.VBASIC; every nested class in this file returns the same
			/// value.
			/// </summary>
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			/// <summary>
			/// Returns a new AccessorDeclaration on every call, so each tree node gets its own
			/// element, while the node type object stays shared.
			/// </summary>
			public override CompositeElement Create()
			{
				return new AccessorDeclaration();
			}
			/// <summary>
			/// Created once when this nested type initializes, which happens no later than
			/// ElementType's own static initializer reading it.
			/// </summary>
			public static readonly ACCESSOR_DECLARATION_INTERNAL INSTANCE = new ACCESSOR_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named ADD_HANDLER_STATEMENT; Create builds a new AddHandlerStatementStub per
		/// call.
		/// </summary>
		private class ADD_HANDLER_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ADD_HANDLER_STATEMENT_INTERNAL() : base("ADD_HANDLER_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AddHandlerStatementStub();
			}
			public static readonly ADD_HANDLER_STATEMENT_INTERNAL INSTANCE = new ADD_HANDLER_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ADDITIVE_EXPRESSION; Create returns a new AdditiveExpressionStub each
		/// time it is called.
		/// </summary>
		private class ADDITIVE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private ADDITIVE_EXPRESSION_INTERNAL() : base("ADDITIVE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AdditiveExpressionStub();
			}
			public static readonly ADDITIVE_EXPRESSION_INTERNAL INSTANCE = new ADDITIVE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named ADDRESS_OF_EXPRESSION; each Create call yields a new
		/// AddressOfExpressionStub.
		/// </summary>
		private class ADDRESS_OF_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private ADDRESS_OF_EXPRESSION_INTERNAL() : base("ADDRESS_OF_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AddressOfExpressionStub();
			}
			public static readonly ADDRESS_OF_EXPRESSION_INTERNAL INSTANCE = new ADDRESS_OF_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named ALIAS_CLAUSE; Create makes a fresh AliasClauseStub. This is separate
		/// from IMPORT_ALIAS_CLAUSE further down, which has its own class and element.
		/// </summary>
		private class ALIAS_CLAUSE_INTERNAL : CompositeNodeType
		{
			private ALIAS_CLAUSE_INTERNAL() : base("ALIAS_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AliasClauseStub();
			}
			public static readonly ALIAS_CLAUSE_INTERNAL INSTANCE = new ALIAS_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named ARGUMENT_LIST; Create returns a new ArgumentListStub. The argument nodes
		/// it may hold have their own types: NAMED_ARGUMENT, POSITIONAL_ARGUMENT and
		/// EMPTY_ARGUMENT.
		/// </summary>
		private class ARGUMENT_LIST_INTERNAL : CompositeNodeType
		{
			private ARGUMENT_LIST_INTERNAL() : base("ARGUMENT_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArgumentListStub();
			}
			public static readonly ARGUMENT_LIST_INTERNAL INSTANCE = new ARGUMENT_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_BOUND; Create returns a new ArrayBoundStub on each call.
		/// </summary>
		private class ARRAY_BOUND_INTERNAL : CompositeNodeType
		{
			private ARRAY_BOUND_INTERNAL() : base("ARRAY_BOUND")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArrayBoundStub();
			}
			public static readonly ARRAY_BOUND_INTERNAL INSTANCE = new ARRAY_BOUND_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_CREATION_EXPRESSION; Create builds a new
		/// ArrayCreationExpressionStub.
		/// </summary>
		private class ARRAY_CREATION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private ARRAY_CREATION_EXPRESSION_INTERNAL() : base("ARRAY_CREATION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArrayCreationExpressionStub();
			}
			public static readonly ARRAY_CREATION_EXPRESSION_INTERNAL INSTANCE = new ARRAY_CREATION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_ELEMENT_INITIALIZER; Create yields a fresh
		/// ArrayElementInitializerStub.
		/// </summary>
		private class ARRAY_ELEMENT_INITIALIZER_INTERNAL : CompositeNodeType
		{
			private ARRAY_ELEMENT_INITIALIZER_INTERNAL() : base("ARRAY_ELEMENT_INITIALIZER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArrayElementInitializerStub();
			}
			public static readonly ARRAY_ELEMENT_INITIALIZER_INTERNAL INSTANCE = new ARRAY_ELEMENT_INITIALIZER_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_MODIFIERS_LIST; Create returns a new ArrayModifiersListStub. The
		/// individual modifiers use ARRAY_RANK_MODIFIER and ARRAY_SIZE_MODIFIER.
		/// </summary>
		private class ARRAY_MODIFIERS_LIST_INTERNAL : CompositeNodeType
		{
			private ARRAY_MODIFIERS_LIST_INTERNAL() : base("ARRAY_MODIFIERS_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArrayModifiersListStub();
			}
			public static readonly ARRAY_MODIFIERS_LIST_INTERNAL INSTANCE = new ARRAY_MODIFIERS_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_RANK_MODIFIER; Create returns a new ArrayRankModifierStub.
		/// </summary>
		private class ARRAY_RANK_MODIFIER_INTERNAL : CompositeNodeType
		{
			private ARRAY_RANK_MODIFIER_INTERNAL() : base("ARRAY_RANK_MODIFIER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArrayRankModifierStub();
			}
			public static readonly ARRAY_RANK_MODIFIER_INTERNAL INSTANCE = new ARRAY_RANK_MODIFIER_INTERNAL();
		}
		/// <summary>
		/// Node type named ARRAY_SIZE_MODIFIER; Create returns a new ArraySizeModifierStub, a
		/// different element from the rank modifier above.
		/// </summary>
		private class ARRAY_SIZE_MODIFIER_INTERNAL : CompositeNodeType
		{
			private ARRAY_SIZE_MODIFIER_INTERNAL() : base("ARRAY_SIZE_MODIFIER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ArraySizeModifierStub();
			}
			public static readonly ARRAY_SIZE_MODIFIER_INTERNAL INSTANCE = new ARRAY_SIZE_MODIFIER_INTERNAL();
		}
		/// <summary>
		/// Node type named ASSIGNMENT_STATEMENT; Create returns a new AssignmentStatementStub per
		/// call.
		/// </summary>
		private class ASSIGNMENT_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ASSIGNMENT_STATEMENT_INTERNAL() : base("ASSIGNMENT_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AssignmentStatementStub();
			}
			public static readonly ASSIGNMENT_STATEMENT_INTERNAL INSTANCE = new ASSIGNMENT_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ATTRIBUTE; Create returns a new AttributeStub. Grouping uses
		/// ATTRIBUTE_LIST and the target part uses ATTRIBUTE_TARGET, each with its own class.
		/// </summary>
		private class ATTRIBUTE_INTERNAL : CompositeNodeType
		{
			private ATTRIBUTE_INTERNAL() : base("ATTRIBUTE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AttributeStub();
			}
			public static readonly ATTRIBUTE_INTERNAL INSTANCE = new ATTRIBUTE_INTERNAL();
		}
		/// <summary>
		/// Node type named ATTRIBUTE_LIST; Create builds a fresh AttributeListStub.
		/// </summary>
		private class ATTRIBUTE_LIST_INTERNAL : CompositeNodeType
		{
			private ATTRIBUTE_LIST_INTERNAL() : base("ATTRIBUTE_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AttributeListStub();
			}
			public static readonly ATTRIBUTE_LIST_INTERNAL INSTANCE = new ATTRIBUTE_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named ATTRIBUTE_TARGET; Create builds a fresh AttributeTargetStub.
		/// </summary>
		private class ATTRIBUTE_TARGET_INTERNAL : CompositeNodeType
		{
			private ATTRIBUTE_TARGET_INTERNAL() : base("ATTRIBUTE_TARGET")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new AttributeTargetStub();
			}
			public static readonly ATTRIBUTE_TARGET_INTERNAL INSTANCE = new ATTRIBUTE_TARGET_INTERNAL();
		}
		/// <summary>
		/// Node type named BLOCK; Create returns a new BlockStub every time.
		/// </summary>
		private class BLOCK_INTERNAL : CompositeNodeType
		{
			private BLOCK_INTERNAL() : base("BLOCK")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new BlockStub();
			}
			public static readonly BLOCK_INTERNAL INSTANCE = new BLOCK_INTERNAL();
		}
		/// <summary>
		/// Node type named BUILT_IN_TYPE_NAME_EXPRESSION; Create returns a new
		/// BuiltInTypeNameExpressionStub.
		/// </summary>
		private class BUILT_IN_TYPE_NAME_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private BUILT_IN_TYPE_NAME_EXPRESSION_INTERNAL() : base("BUILT_IN_TYPE_NAME_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new BuiltInTypeNameExpressionStub();
			}
			public static readonly BUILT_IN_TYPE_NAME_EXPRESSION_INTERNAL INSTANCE = new BUILT_IN_TYPE_NAME_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named CASE_CLAUSE; Create returns a new CaseClauseStub. It is distinct from
		/// CASE_STATEMENT just below.
		/// </summary>
		private class CASE_CLAUSE_INTERNAL : CompositeNodeType
		{
			private CASE_CLAUSE_INTERNAL() : base("CASE_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CaseClauseStub();
			}
			public static readonly CASE_CLAUSE_INTERNAL INSTANCE = new CASE_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named CASE_STATEMENT; Create returns a new CaseStatementStub per call.
		/// </summary>
		private class CASE_STATEMENT_INTERNAL : CompositeNodeType
		{
			private CASE_STATEMENT_INTERNAL() : base("CASE_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CaseStatementStub();
			}
			public static readonly CASE_STATEMENT_INTERNAL INSTANCE = new CASE_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named CAST_EXPRESSION; Create returns a new CastExpressionStub.
		/// </summary>
		private class CAST_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private CAST_EXPRESSION_INTERNAL() : base("CAST_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CastExpressionStub();
			}
			public static readonly CAST_EXPRESSION_INTERNAL INSTANCE = new CAST_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named CATCH_STATEMENT; Create returns a new CatchStatementStub.
		/// </summary>
		private class CATCH_STATEMENT_INTERNAL : CompositeNodeType
		{
			private CATCH_STATEMENT_INTERNAL() : base("CATCH_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CatchStatementStub();
			}
			public static readonly CATCH_STATEMENT_INTERNAL INSTANCE = new CATCH_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named CATCH_VARIABLE_DECLARATION. Unlike its neighbours, Create returns
		/// CatchVariableDeclaration, a type without the Stub suffix, so this node kind uses a
		/// different element class.
		/// </summary>
		private class CATCH_VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private CATCH_VARIABLE_DECLARATION_INTERNAL() : base("CATCH_VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CatchVariableDeclaration();
			}
			public static readonly CATCH_VARIABLE_DECLARATION_INTERNAL INSTANCE = new CATCH_VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named CHARSET_MODIFIER; Create returns a new CharsetModifierStub.
		/// </summary>
		private class CHARSET_MODIFIER_INTERNAL : CompositeNodeType
		{
			private CHARSET_MODIFIER_INTERNAL() : base("CHARSET_MODIFIER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new CharsetModifierStub();
			}
			public static readonly CHARSET_MODIFIER_INTERNAL INSTANCE = new CHARSET_MODIFIER_INTERNAL();
		}
		/// <summary>
		/// Node type named CLASS_BASE_CLAUSE; Create returns a new ClassBaseClauseStub. Interfaces
		/// use the separate INTERFACE_BASE_CLAUSE type.
		/// </summary>
		private class CLASS_BASE_CLAUSE_INTERNAL : CompositeNodeType
		{
			private CLASS_BASE_CLAUSE_INTERNAL() : base("CLASS_BASE_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ClassBaseClauseStub();
			}
			public static readonly CLASS_BASE_CLAUSE_INTERNAL INSTANCE = new CLASS_BASE_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named CLASS_DECLARATION; Create returns a new ClassDeclaration, one of the
		/// element classes without the Stub suffix.
		/// </summary>
		private class CLASS_DECLARATION_INTERNAL : CompositeNodeType
		{
			private CLASS_DECLARATION_INTERNAL() : base("CLASS_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ClassDeclaration();
			}
			public static readonly CLASS_DECLARATION_INTERNAL INSTANCE = new CLASS_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named CONCATENATION_EXPRESSION; Create returns a new
		/// ConcatenationExpressionStub.
		/// </summary>
		private class CONCATENATION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private CONCATENATION_EXPRESSION_INTERNAL() : base("CONCATENATION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ConcatenationExpressionStub();
			}
			public static readonly CONCATENATION_EXPRESSION_INTERNAL INSTANCE = new CONCATENATION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named CONST_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// ConstPreprocessorDirectiveStub. This is separate from CONSTANT_DECLARATION, which
		/// creates a different element.
		/// </summary>
		private class CONST_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private CONST_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("CONST_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ConstPreprocessorDirectiveStub();
			}
			public static readonly CONST_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new CONST_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named CONSTANT_DECLARATION; Create returns a new ConstantDeclaration rather
		/// than a Stub type. Several at once fall under MULTIPLE_CONSTANT_DECLARATION instead.
		/// </summary>
		private class CONSTANT_DECLARATION_INTERNAL : CompositeNodeType
		{
			private CONSTANT_DECLARATION_INTERNAL() : base("CONSTANT_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ConstantDeclaration();
			}
			public static readonly CONSTANT_DECLARATION_INTERNAL INSTANCE = new CONSTANT_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named CONSTRUCTOR_DECLARATION; Create returns a new ConstructorDeclaration,
		/// with no Stub suffix.
		/// </summary>
		private class CONSTRUCTOR_DECLARATION_INTERNAL : CompositeNodeType
		{
			private CONSTRUCTOR_DECLARATION_INTERNAL() : base("CONSTRUCTOR_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ConstructorDeclaration();
			}
			public static readonly CONSTRUCTOR_DECLARATION_INTERNAL INSTANCE = new CONSTRUCTOR_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named CONTINUE_STATEMENT; Create returns a new ContinueStatementStub.
		/// </summary>
		private class CONTINUE_STATEMENT_INTERNAL : CompositeNodeType
		{
			private CONTINUE_STATEMENT_INTERNAL() : base("CONTINUE_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ContinueStatementStub();
			}
			public static readonly CONTINUE_STATEMENT_INTERNAL INSTANCE = new CONTINUE_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named DELEGATE_DECLARATION; Create returns a new DelegateDeclaration, with no
		/// Stub suffix.
		/// </summary>
		private class DELEGATE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private DELEGATE_DECLARATION_INTERNAL() : base("DELEGATE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new DelegateDeclaration();
			}
			public static readonly DELEGATE_DECLARATION_INTERNAL INSTANCE = new DELEGATE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named DICTIONARY_ACCESS_EXPRESSION; Create returns a new
		/// DictionaryAccessExpressionStub.
		/// </summary>
		private class DICTIONARY_ACCESS_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private DICTIONARY_ACCESS_EXPRESSION_INTERNAL() : base("DICTIONARY_ACCESS_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new DictionaryAccessExpressionStub();
			}
			public static readonly DICTIONARY_ACCESS_EXPRESSION_INTERNAL INSTANCE = new DICTIONARY_ACCESS_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named DO_LOOP_STATEMENT; Create returns a new DoLoopStatementStub. The loop
		/// condition part has its own type, WHILE_UNTIL_CONDITION.
		/// </summary>
		private class DO_LOOP_STATEMENT_INTERNAL : CompositeNodeType
		{
			private DO_LOOP_STATEMENT_INTERNAL() : base("DO_LOOP_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new DoLoopStatementStub();
			}
			public static readonly DO_LOOP_STATEMENT_INTERNAL INSTANCE = new DO_LOOP_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ELSE_IF_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// ElseIfPreprocessorDirectiveStub. It is not the same type as ELSE_IF_STATEMENT, so the
		/// directive and the statement forms are never confused by type identity.
		/// </summary>
		private class ELSE_IF_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private ELSE_IF_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("ELSE_IF_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ElseIfPreprocessorDirectiveStub();
			}
			public static readonly ELSE_IF_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new ELSE_IF_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named ELSE_IF_STATEMENT; Create returns a new ElseIfStatementStub.
		/// </summary>
		private class ELSE_IF_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ELSE_IF_STATEMENT_INTERNAL() : base("ELSE_IF_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ElseIfStatementStub();
			}
			public static readonly ELSE_IF_STATEMENT_INTERNAL INSTANCE = new ELSE_IF_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ELSE_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// ElsePreprocessorDirectiveStub, separate from ELSE_STATEMENT below.
		/// </summary>
		private class ELSE_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private ELSE_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("ELSE_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ElsePreprocessorDirectiveStub();
			}
			public static readonly ELSE_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new ELSE_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named ELSE_STATEMENT; Create returns a new ElseStatementStub.
		/// </summary>
		private class ELSE_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ELSE_STATEMENT_INTERNAL() : base("ELSE_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ElseStatementStub();
			}
			public static readonly ELSE_STATEMENT_INTERNAL INSTANCE = new ELSE_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named EMPTY_ARGUMENT; Create returns a new EmptyArgumentStub, a composite
		/// element even though the name suggests no content.
		/// </summary>
		private class EMPTY_ARGUMENT_INTERNAL : CompositeNodeType
		{
			private EMPTY_ARGUMENT_INTERNAL() : base("EMPTY_ARGUMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EmptyArgumentStub();
			}
			public static readonly EMPTY_ARGUMENT_INTERNAL INSTANCE = new EMPTY_ARGUMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// EndExternalSourcePreprocessorDirectiveStub. The opening form is
		/// EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE.
		/// </summary>
		private class END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EndExternalSourcePreprocessorDirectiveStub();
			}
			public static readonly END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named END_IF_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// EndIfPreprocessorDirectiveStub.
		/// </summary>
		private class END_IF_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private END_IF_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("END_IF_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EndIfPreprocessorDirectiveStub();
			}
			public static readonly END_IF_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new END_IF_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named END_REGION_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// EndRegionPreprocessorDirectiveStub, paired by name with REGION_PREPROCESSOR_DIRECTIVE.
		/// </summary>
		private class END_REGION_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private END_REGION_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("END_REGION_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EndRegionPreprocessorDirectiveStub();
			}
			public static readonly END_REGION_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new END_REGION_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named END_STATEMENT; Create returns a new EndStatementStub.
		/// </summary>
		private class END_STATEMENT_INTERNAL : CompositeNodeType
		{
			private END_STATEMENT_INTERNAL() : base("END_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EndStatementStub();
			}
			public static readonly END_STATEMENT_INTERNAL INSTANCE = new END_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ENUM_DECLARATION; Create returns a new EnumDeclaration, with no Stub
		/// suffix.
		/// </summary>
		private class ENUM_DECLARATION_INTERNAL : CompositeNodeType
		{
			private ENUM_DECLARATION_INTERNAL() : base("ENUM_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EnumDeclaration();
			}
			public static readonly ENUM_DECLARATION_INTERNAL INSTANCE = new ENUM_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named ENUM_MEMBER_DECLARATION; Create returns a new EnumMemberDeclaration,
		/// also without the Stub suffix.
		/// </summary>
		private class ENUM_MEMBER_DECLARATION_INTERNAL : CompositeNodeType
		{
			private ENUM_MEMBER_DECLARATION_INTERNAL() : base("ENUM_MEMBER_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EnumMemberDeclaration();
			}
			public static readonly ENUM_MEMBER_DECLARATION_INTERNAL INSTANCE = new ENUM_MEMBER_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named ERASE_STATEMENT; Create returns a new EraseStatementStub.
		/// </summary>
		private class ERASE_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ERASE_STATEMENT_INTERNAL() : base("ERASE_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EraseStatementStub();
			}
			public static readonly ERASE_STATEMENT_INTERNAL INSTANCE = new ERASE_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named ERROR_STATEMENT; Create returns a new ErrorStatementStub. This type is
		/// unrelated to ERROR_ELEMENT and its aliases, which point at ErrorElement.NODE_TYPE.
		/// </summary>
		private class ERROR_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ERROR_STATEMENT_INTERNAL() : base("ERROR_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ErrorStatementStub();
			}
			public static readonly ERROR_STATEMENT_INTERNAL INSTANCE = new ERROR_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named EVENT_DECLARATION; Create returns a new EventDeclaration, with no Stub
		/// suffix.
		/// </summary>
		private class EVENT_DECLARATION_INTERNAL : CompositeNodeType
		{
			private EVENT_DECLARATION_INTERNAL() : base("EVENT_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EventDeclaration();
			}
			public static readonly EVENT_DECLARATION_INTERNAL INSTANCE = new EVENT_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named EVENT_SPECIFIER; Create returns a new EventSpecifierStub.
		/// </summary>
		private class EVENT_SPECIFIER_INTERNAL : CompositeNodeType
		{
			private EVENT_SPECIFIER_INTERNAL() : base("EVENT_SPECIFIER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new EventSpecifierStub();
			}
			public static readonly EVENT_SPECIFIER_INTERNAL INSTANCE = new EVENT_SPECIFIER_INTERNAL();
		}
		/// <summary>
		/// Node type named EXIT_STATEMENT; Create returns a new ExitStatementStub.
		/// </summary>
		private class EXIT_STATEMENT_INTERNAL : CompositeNodeType
		{
			private EXIT_STATEMENT_INTERNAL() : base("EXIT_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ExitStatementStub();
			}
			public static readonly EXIT_STATEMENT_INTERNAL INSTANCE = new EXIT_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named EXPONENTIATION_EXPRESSION; Create returns a new
		/// ExponentiationExpressionStub.
		/// </summary>
		private class EXPONENTIATION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private EXPONENTIATION_EXPRESSION_INTERNAL() : base("EXPONENTIATION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ExponentiationExpressionStub();
			}
			public static readonly EXPONENTIATION_EXPRESSION_INTERNAL INSTANCE = new EXPONENTIATION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named EXTERNAL_FUNCTION_DECLARATION; Create returns a new
		/// ExternalFunctionDeclarationStub, while plain FUNCTION_DECLARATION creates
		/// FunctionDeclarationStub.
		/// </summary>
		private class EXTERNAL_FUNCTION_DECLARATION_INTERNAL : CompositeNodeType
		{
			private EXTERNAL_FUNCTION_DECLARATION_INTERNAL() : base("EXTERNAL_FUNCTION_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ExternalFunctionDeclarationStub();
			}
			public static readonly EXTERNAL_FUNCTION_DECLARATION_INTERNAL INSTANCE = new EXTERNAL_FUNCTION_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// ExternalSourcePreprocessorDirectiveStub.
		/// </summary>
		private class EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ExternalSourcePreprocessorDirectiveStub();
			}
			public static readonly EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named EXTERNAL_SUB_DECLARATION; Create returns a new
		/// ExternalSubDeclarationStub, separate from SUB_DECLARATION.
		/// </summary>
		private class EXTERNAL_SUB_DECLARATION_INTERNAL : CompositeNodeType
		{
			private EXTERNAL_SUB_DECLARATION_INTERNAL() : base("EXTERNAL_SUB_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ExternalSubDeclarationStub();
			}
			public static readonly EXTERNAL_SUB_DECLARATION_INTERNAL INSTANCE = new EXTERNAL_SUB_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named FINALLY_STATEMENT; Create returns a new FinallyStatementStub.
		/// </summary>
		private class FINALLY_STATEMENT_INTERNAL : CompositeNodeType
		{
			private FINALLY_STATEMENT_INTERNAL() : base("FINALLY_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new FinallyStatementStub();
			}
			public static readonly FINALLY_STATEMENT_INTERNAL INSTANCE = new FINALLY_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named FOR_EACH_STATEMENT; Create returns a new ForEachStatementStub. This is a
		/// different type from FOR_STATEMENT just below.
		/// </summary>
		private class FOR_EACH_STATEMENT_INTERNAL : CompositeNodeType
		{
			private FOR_EACH_STATEMENT_INTERNAL() : base("FOR_EACH_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ForEachStatementStub();
			}
			public static readonly FOR_EACH_STATEMENT_INTERNAL INSTANCE = new FOR_EACH_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named FOR_STATEMENT; Create returns a new ForStatementStub. The loop variable
		/// and closing clause use LOOP_CONTROL_VARIABLE_DECLARATION and NEXT_CLAUSE.
		/// </summary>
		private class FOR_STATEMENT_INTERNAL : CompositeNodeType
		{
			private FOR_STATEMENT_INTERNAL() : base("FOR_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ForStatementStub();
			}
			public static readonly FOR_STATEMENT_INTERNAL INSTANCE = new FOR_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named FUNCTION_DECLARATION; Create returns a new FunctionDeclarationStub.
		/// </summary>
		private class FUNCTION_DECLARATION_INTERNAL : CompositeNodeType
		{
			private FUNCTION_DECLARATION_INTERNAL() : base("FUNCTION_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new FunctionDeclarationStub();
			}
			public static readonly FUNCTION_DECLARATION_INTERNAL INSTANCE = new FUNCTION_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named GET_TYPE_EXPRESSION; Create returns a new GetTypeExpressionStub.
		/// </summary>
		private class GET_TYPE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private GET_TYPE_EXPRESSION_INTERNAL() : base("GET_TYPE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new GetTypeExpressionStub();
			}
			public static readonly GET_TYPE_EXPRESSION_INTERNAL INSTANCE = new GET_TYPE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named GOTO_STATEMENT; Create returns a new GotoStatementStub.
		/// </summary>
		private class GOTO_STATEMENT_INTERNAL : CompositeNodeType
		{
			private GOTO_STATEMENT_INTERNAL() : base("GOTO_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new GotoStatementStub();
			}
			public static readonly GOTO_STATEMENT_INTERNAL INSTANCE = new GOTO_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named HANDLES_CLAUSE; Create returns a new HandlesClauseStub.
		/// </summary>
		private class HANDLES_CLAUSE_INTERNAL : CompositeNodeType
		{
			private HANDLES_CLAUSE_INTERNAL() : base("HANDLES_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new HandlesClauseStub();
			}
			public static readonly HANDLES_CLAUSE_INTERNAL INSTANCE = new HANDLES_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named IF_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// IfPreprocessorDirectiveStub, kept apart from IF_STATEMENT.
		/// </summary>
		private class IF_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private IF_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("IF_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IfPreprocessorDirectiveStub();
			}
			public static readonly IF_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new IF_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named IF_STATEMENT; Create returns a new IfStatementStub.
		/// </summary>
		private class IF_STATEMENT_INTERNAL : CompositeNodeType
		{
			private IF_STATEMENT_INTERNAL() : base("IF_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IfStatementStub();
			}
			public static readonly IF_STATEMENT_INTERNAL INSTANCE = new IF_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named IMPLEMENTS_CLAUSE; Create returns a new ImplementsClauseStub.
		/// TYPE_IMPLEMENTS_CLAUSE is a separate type with its own element.
		/// </summary>
		private class IMPLEMENTS_CLAUSE_INTERNAL : CompositeNodeType
		{
			private IMPLEMENTS_CLAUSE_INTERNAL() : base("IMPLEMENTS_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ImplementsClauseStub();
			}
			public static readonly IMPLEMENTS_CLAUSE_INTERNAL INSTANCE = new IMPLEMENTS_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named IMPORT_ALIAS_CLAUSE; Create returns a new ImportAliasClauseStub.
		/// </summary>
		private class IMPORT_ALIAS_CLAUSE_INTERNAL : CompositeNodeType
		{
			private IMPORT_ALIAS_CLAUSE_INTERNAL() : base("IMPORT_ALIAS_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ImportAliasClauseStub();
			}
			public static readonly IMPORT_ALIAS_CLAUSE_INTERNAL INSTANCE = new IMPORT_ALIAS_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named IMPORT_DIRECTIVE; Create returns a new ImportDirectiveStub. The
		/// enclosing group uses IMPORT_DIRECTIVES_SECTION.
		/// </summary>
		private class IMPORT_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private IMPORT_DIRECTIVE_INTERNAL() : base("IMPORT_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ImportDirectiveStub();
			}
			public static readonly IMPORT_DIRECTIVE_INTERNAL INSTANCE = new IMPORT_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named IMPORT_DIRECTIVES_SECTION; Create returns a new
		/// ImportDirectivesSectionStub.
		/// </summary>
		private class IMPORT_DIRECTIVES_SECTION_INTERNAL : CompositeNodeType
		{
			private IMPORT_DIRECTIVES_SECTION_INTERNAL() : base("IMPORT_DIRECTIVES_SECTION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ImportDirectivesSectionStub();
			}
			public static readonly IMPORT_DIRECTIVES_SECTION_INTERNAL INSTANCE = new IMPORT_DIRECTIVES_SECTION_INTERNAL();
		}
		/// <summary>
		/// Node type named IMPORT_NAMESPACE_CLAUSE; Create returns a new ImportNamespaceClauseStub.
		/// </summary>
		private class IMPORT_NAMESPACE_CLAUSE_INTERNAL : CompositeNodeType
		{
			private IMPORT_NAMESPACE_CLAUSE_INTERNAL() : base("IMPORT_NAMESPACE_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ImportNamespaceClauseStub();
			}
			public static readonly IMPORT_NAMESPACE_CLAUSE_INTERNAL INSTANCE = new IMPORT_NAMESPACE_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named INDEX_EXPRESSION; Create returns a new IndexExpression, one of the
		/// element classes without the Stub suffix.
		/// </summary>
		private class INDEX_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private INDEX_EXPRESSION_INTERNAL() : base("INDEX_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IndexExpression();
			}
			public static readonly INDEX_EXPRESSION_INTERNAL INSTANCE = new INDEX_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named INSTANCE_EXPRESSION; Create returns a new InstanceExpressionStub. The
		/// static field named INSTANCE at the end is the usual singleton and has nothing to do with
		/// the class name.
		/// </summary>
		private class INSTANCE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private INSTANCE_EXPRESSION_INTERNAL() : base("INSTANCE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new InstanceExpressionStub();
			}
			public static readonly INSTANCE_EXPRESSION_INTERNAL INSTANCE = new INSTANCE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named INTEGER_DIVISION_EXPRESSION; Create returns a new
		/// IntegerDivisionExpressionStub, separate from MULTIPLICATIVE_EXPRESSION.
		/// </summary>
		private class INTEGER_DIVISION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private INTEGER_DIVISION_EXPRESSION_INTERNAL() : base("INTEGER_DIVISION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IntegerDivisionExpressionStub();
			}
			public static readonly INTEGER_DIVISION_EXPRESSION_INTERNAL INSTANCE = new INTEGER_DIVISION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named INTERFACE_BASE_CLAUSE; Create returns a new InterfaceBaseClauseStub.
		/// </summary>
		private class INTERFACE_BASE_CLAUSE_INTERNAL : CompositeNodeType
		{
			private INTERFACE_BASE_CLAUSE_INTERNAL() : base("INTERFACE_BASE_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new InterfaceBaseClauseStub();
			}
			public static readonly INTERFACE_BASE_CLAUSE_INTERNAL INSTANCE = new INTERFACE_BASE_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named INTERFACE_DECLARATION; Create returns a new InterfaceDeclaration, with
		/// no Stub suffix.
		/// </summary>
		private class INTERFACE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private INTERFACE_DECLARATION_INTERNAL() : base("INTERFACE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new InterfaceDeclaration();
			}
			public static readonly INTERFACE_DECLARATION_INTERNAL INSTANCE = new INTERFACE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named INVOCATION_STATEMENT; Create returns a new InvocationStatementStub.
		/// </summary>
		private class INVOCATION_STATEMENT_INTERNAL : CompositeNodeType
		{
			private INVOCATION_STATEMENT_INTERNAL() : base("INVOCATION_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new InvocationStatementStub();
			}
			public static readonly INVOCATION_STATEMENT_INTERNAL INSTANCE = new INVOCATION_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named IS_EXPRESSION; Create returns a new IsExpressionStub. IS_NOT_EXPRESSION
		/// and TYPE_OF_IS_EXPRESSION each have their own type.
		/// </summary>
		private class IS_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private IS_EXPRESSION_INTERNAL() : base("IS_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IsExpressionStub();
			}
			public static readonly IS_EXPRESSION_INTERNAL INSTANCE = new IS_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named IS_NOT_EXPRESSION; Create returns a new IsNotExpressionStub.
		/// </summary>
		private class IS_NOT_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private IS_NOT_EXPRESSION_INTERNAL() : base("IS_NOT_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new IsNotExpressionStub();
			}
			public static readonly IS_NOT_EXPRESSION_INTERNAL INSTANCE = new IS_NOT_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LABEL_DECLARATION; Create returns a new LabelDeclaration, while the
		/// related LABEL_NAME and LABEL_STATEMENT create Stub types.
		/// </summary>
		private class LABEL_DECLARATION_INTERNAL : CompositeNodeType
		{
			private LABEL_DECLARATION_INTERNAL() : base("LABEL_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LabelDeclaration();
			}
			public static readonly LABEL_DECLARATION_INTERNAL INSTANCE = new LABEL_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named LABEL_NAME; Create returns a new LabelNameStub.
		/// </summary>
		private class LABEL_NAME_INTERNAL : CompositeNodeType
		{
			private LABEL_NAME_INTERNAL() : base("LABEL_NAME")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LabelNameStub();
			}
			public static readonly LABEL_NAME_INTERNAL INSTANCE = new LABEL_NAME_INTERNAL();
		}
		/// <summary>
		/// Node type named LABEL_STATEMENT; Create returns a new LabelStatementStub.
		/// </summary>
		private class LABEL_STATEMENT_INTERNAL : CompositeNodeType
		{
			private LABEL_STATEMENT_INTERNAL() : base("LABEL_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LabelStatementStub();
			}
			public static readonly LABEL_STATEMENT_INTERNAL INSTANCE = new LABEL_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named LIBRARY_CLAUSE; Create returns a new LibraryClauseStub.
		/// </summary>
		private class LIBRARY_CLAUSE_INTERNAL : CompositeNodeType
		{
			private LIBRARY_CLAUSE_INTERNAL() : base("LIBRARY_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LibraryClauseStub();
			}
			public static readonly LIBRARY_CLAUSE_INTERNAL INSTANCE = new LIBRARY_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named LIKE_EXPRESSION; Create returns a new LikeExpressionStub.
		/// </summary>
		private class LIKE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LIKE_EXPRESSION_INTERNAL() : base("LIKE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LikeExpressionStub();
			}
			public static readonly LIKE_EXPRESSION_INTERNAL INSTANCE = new LIKE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LITERAL_EXPRESSION; Create returns a new LiteralExpression, with no Stub
		/// suffix.
		/// </summary>
		private class LITERAL_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LITERAL_EXPRESSION_INTERNAL() : base("LITERAL_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LiteralExpression();
			}
			public static readonly LITERAL_EXPRESSION_INTERNAL INSTANCE = new LITERAL_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOCAL_DECLARATION_LIST; Create returns a new LocalDeclarationListStub.
		/// It is a different type from VARIABLE_DECLARATION_LIST.
		/// </summary>
		private class LOCAL_DECLARATION_LIST_INTERNAL : CompositeNodeType
		{
			private LOCAL_DECLARATION_LIST_INTERNAL() : base("LOCAL_DECLARATION_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LocalDeclarationListStub();
			}
			public static readonly LOCAL_DECLARATION_LIST_INTERNAL INSTANCE = new LOCAL_DECLARATION_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named LOCAL_DECLARATION_STATEMENT; Create returns a new
		/// LocalDeclarationStatementStub.
		/// </summary>
		private class LOCAL_DECLARATION_STATEMENT_INTERNAL : CompositeNodeType
		{
			private LOCAL_DECLARATION_STATEMENT_INTERNAL() : base("LOCAL_DECLARATION_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LocalDeclarationStatementStub();
			}
			public static readonly LOCAL_DECLARATION_STATEMENT_INTERNAL INSTANCE = new LOCAL_DECLARATION_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named LOCAL_VARIABLE_DECLARATION; Create returns a new
		/// LocalVariableDeclaration, with no Stub suffix, unlike the list and statement types
		/// above.
		/// </summary>
		private class LOCAL_VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private LOCAL_VARIABLE_DECLARATION_INTERNAL() : base("LOCAL_VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LocalVariableDeclaration();
			}
			public static readonly LOCAL_VARIABLE_DECLARATION_INTERNAL INSTANCE = new LOCAL_VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOGICAL_AND_EXPRESSION; Create returns a new LogicalAndExpressionStub.
		/// </summary>
		private class LOGICAL_AND_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LOGICAL_AND_EXPRESSION_INTERNAL() : base("LOGICAL_AND_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LogicalAndExpressionStub();
			}
			public static readonly LOGICAL_AND_EXPRESSION_INTERNAL INSTANCE = new LOGICAL_AND_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOGICAL_NOT_EXPRESSION. Among the logical operators, only this one
		/// creates an element without the Stub suffix, LogicalNotExpression.
		/// </summary>
		private class LOGICAL_NOT_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LOGICAL_NOT_EXPRESSION_INTERNAL() : base("LOGICAL_NOT_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LogicalNotExpression();
			}
			public static readonly LOGICAL_NOT_EXPRESSION_INTERNAL INSTANCE = new LOGICAL_NOT_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOGICAL_OR_EXPRESSION; Create returns a new LogicalOrExpressionStub.
		/// </summary>
		private class LOGICAL_OR_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LOGICAL_OR_EXPRESSION_INTERNAL() : base("LOGICAL_OR_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LogicalOrExpressionStub();
			}
			public static readonly LOGICAL_OR_EXPRESSION_INTERNAL INSTANCE = new LOGICAL_OR_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOGICAL_XOR_EXPRESSION; Create returns a new LogicalXorExpressionStub.
		/// </summary>
		private class LOGICAL_XOR_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private LOGICAL_XOR_EXPRESSION_INTERNAL() : base("LOGICAL_XOR_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LogicalXorExpressionStub();
			}
			public static readonly LOGICAL_XOR_EXPRESSION_INTERNAL INSTANCE = new LOGICAL_XOR_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named LOOP_CONTROL_VARIABLE_DECLARATION; Create returns a new
		/// LoopControlVariableDeclaration, with no Stub suffix.
		/// </summary>
		private class LOOP_CONTROL_VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private LOOP_CONTROL_VARIABLE_DECLARATION_INTERNAL() : base("LOOP_CONTROL_VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new LoopControlVariableDeclaration();
			}
			public static readonly LOOP_CONTROL_VARIABLE_DECLARATION_INTERNAL INSTANCE = new LOOP_CONTROL_VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named MODIFIER_LIST; Create returns a new ModifierListStub. Array modifiers
		/// use the separate ARRAY_MODIFIERS_LIST type.
		/// </summary>
		private class MODIFIER_LIST_INTERNAL : CompositeNodeType
		{
			private MODIFIER_LIST_INTERNAL() : base("MODIFIER_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ModifierListStub();
			}
			public static readonly MODIFIER_LIST_INTERNAL INSTANCE = new MODIFIER_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named MODULE_DECLARATION; Create returns a new ModuleDeclaration, with no Stub
		/// suffix.
		/// </summary>
		private class MODULE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private MODULE_DECLARATION_INTERNAL() : base("MODULE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ModuleDeclaration();
			}
			public static readonly MODULE_DECLARATION_INTERNAL INSTANCE = new MODULE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named MODULUS_EXPRESSION; Create returns a new ModulusExpressionStub.
		/// </summary>
		private class MODULUS_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private MODULUS_EXPRESSION_INTERNAL() : base("MODULUS_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ModulusExpressionStub();
			}
			public static readonly MODULUS_EXPRESSION_INTERNAL INSTANCE = new MODULUS_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named MULTIPLE_CONSTANT_DECLARATION; Create returns a new
		/// MultipleConstantDeclarationStub, while a single CONSTANT_DECLARATION creates
		/// ConstantDeclaration.
		/// </summary>
		private class MULTIPLE_CONSTANT_DECLARATION_INTERNAL : CompositeNodeType
		{
			private MULTIPLE_CONSTANT_DECLARATION_INTERNAL() : base("MULTIPLE_CONSTANT_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new MultipleConstantDeclarationStub();
			}
			public static readonly MULTIPLE_CONSTANT_DECLARATION_INTERNAL INSTANCE = new MULTIPLE_CONSTANT_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named MULTIPLE_VARIABLE_DECLARATION; Create returns a new
		/// MultipleVariableDeclarationStub.
		/// </summary>
		private class MULTIPLE_VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private MULTIPLE_VARIABLE_DECLARATION_INTERNAL() : base("MULTIPLE_VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new MultipleVariableDeclarationStub();
			}
			public static readonly MULTIPLE_VARIABLE_DECLARATION_INTERNAL INSTANCE = new MULTIPLE_VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named MULTIPLICATIVE_EXPRESSION; Create returns a new
		/// MultiplicativeExpressionStub.
		/// </summary>
		private class MULTIPLICATIVE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private MULTIPLICATIVE_EXPRESSION_INTERNAL() : base("MULTIPLICATIVE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new MultiplicativeExpressionStub();
			}
			public static readonly MULTIPLICATIVE_EXPRESSION_INTERNAL INSTANCE = new MULTIPLICATIVE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named NAMED_ARGUMENT; Create returns a new NamedArgumentStub.
		/// </summary>
		private class NAMED_ARGUMENT_INTERNAL : CompositeNodeType
		{
			private NAMED_ARGUMENT_INTERNAL() : base("NAMED_ARGUMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new NamedArgumentStub();
			}
			public static readonly NAMED_ARGUMENT_INTERNAL INSTANCE = new NAMED_ARGUMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named NAMESPACE_DECLARATION; Create returns a new NamespaceDeclaration, with
		/// no Stub suffix.
		/// </summary>
		private class NAMESPACE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private NAMESPACE_DECLARATION_INTERNAL() : base("NAMESPACE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new NamespaceDeclaration();
			}
			public static readonly NAMESPACE_DECLARATION_INTERNAL INSTANCE = new NAMESPACE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named NAMESPACE_PREFIX_EXPRESSION; Create returns a new
		/// NamespacePrefixExpressionStub.
		/// </summary>
		private class NAMESPACE_PREFIX_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private NAMESPACE_PREFIX_EXPRESSION_INTERNAL() : base("NAMESPACE_PREFIX_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new NamespacePrefixExpressionStub();
			}
			public static readonly NAMESPACE_PREFIX_EXPRESSION_INTERNAL INSTANCE = new NAMESPACE_PREFIX_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named NEXT_CLAUSE; Create returns a new NextClauseStub.
		/// </summary>
		private class NEXT_CLAUSE_INTERNAL : CompositeNodeType
		{
			private NEXT_CLAUSE_INTERNAL() : base("NEXT_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new NextClauseStub();
			}
			public static readonly NEXT_CLAUSE_INTERNAL INSTANCE = new NEXT_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named OBJECT_CREATION_EXPRESSION; Create returns a new
		/// ObjectCreationExpressionStub, separate from ARRAY_CREATION_EXPRESSION.
		/// </summary>
		private class OBJECT_CREATION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private OBJECT_CREATION_EXPRESSION_INTERNAL() : base("OBJECT_CREATION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ObjectCreationExpressionStub();
			}
			public static readonly OBJECT_CREATION_EXPRESSION_INTERNAL INSTANCE = new OBJECT_CREATION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named ON_ERROR_STATEMENT; Create returns a new OnErrorStatementStub.
		/// </summary>
		private class ON_ERROR_STATEMENT_INTERNAL : CompositeNodeType
		{
			private ON_ERROR_STATEMENT_INTERNAL() : base("ON_ERROR_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new OnErrorStatementStub();
			}
			public static readonly ON_ERROR_STATEMENT_INTERNAL INSTANCE = new ON_ERROR_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named OPERATOR_DECLARATION; Create returns a new OperatorDeclaration, with no
		/// Stub suffix.
		/// </summary>
		private class OPERATOR_DECLARATION_INTERNAL : CompositeNodeType
		{
			private OPERATOR_DECLARATION_INTERNAL() : base("OPERATOR_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new OperatorDeclaration();
			}
			public static readonly OPERATOR_DECLARATION_INTERNAL INSTANCE = new OPERATOR_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named OPTION_STATEMENT; Create returns a new OptionStatementStub. The grouping
		/// node is OPTION_STATEMENTS_SECTION.
		/// </summary>
		private class OPTION_STATEMENT_INTERNAL : CompositeNodeType
		{
			private OPTION_STATEMENT_INTERNAL() : base("OPTION_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new OptionStatementStub();
			}
			public static readonly OPTION_STATEMENT_INTERNAL INSTANCE = new OPTION_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named OPTION_STATEMENTS_SECTION; Create returns a new
		/// OptionStatementsSectionStub.
		/// </summary>
		private class OPTION_STATEMENTS_SECTION_INTERNAL : CompositeNodeType
		{
			private OPTION_STATEMENTS_SECTION_INTERNAL() : base("OPTION_STATEMENTS_SECTION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new OptionStatementsSectionStub();
			}
			public static readonly OPTION_STATEMENTS_SECTION_INTERNAL INSTANCE = new OPTION_STATEMENTS_SECTION_INTERNAL();
		}
		/// <summary>
		/// Node type named OWNER_QUALIFICATION; Create returns a new OwnerQualificationStub.
		/// </summary>
		private class OWNER_QUALIFICATION_INTERNAL : CompositeNodeType
		{
			private OWNER_QUALIFICATION_INTERNAL() : base("OWNER_QUALIFICATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new OwnerQualificationStub();
			}
			public static readonly OWNER_QUALIFICATION_INTERNAL INSTANCE = new OWNER_QUALIFICATION_INTERNAL();
		}
		/// <summary>
		/// Node type named PARAMETER_DECLARATION; Create returns a new ParameterDeclaration, while
		/// PARAMETER_LIST below creates a Stub type.
		/// </summary>
		private class PARAMETER_DECLARATION_INTERNAL : CompositeNodeType
		{
			private PARAMETER_DECLARATION_INTERNAL() : base("PARAMETER_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ParameterDeclaration();
			}
			public static readonly PARAMETER_DECLARATION_INTERNAL INSTANCE = new PARAMETER_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named PARAMETER_LIST; Create returns a new ParameterListStub.
		/// </summary>
		private class PARAMETER_LIST_INTERNAL : CompositeNodeType
		{
			private PARAMETER_LIST_INTERNAL() : base("PARAMETER_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ParameterListStub();
			}
			public static readonly PARAMETER_LIST_INTERNAL INSTANCE = new PARAMETER_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named PARENTHESIZED_EXPRESSION; Create returns a new ParenthesizedExpression,
		/// with no Stub suffix.
		/// </summary>
		private class PARENTHESIZED_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private PARENTHESIZED_EXPRESSION_INTERNAL() : base("PARENTHESIZED_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ParenthesizedExpression();
			}
			public static readonly PARENTHESIZED_EXPRESSION_INTERNAL INSTANCE = new PARENTHESIZED_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named POSITIONAL_ARGUMENT; Create returns a new PositionalArgumentStub.
		/// </summary>
		private class POSITIONAL_ARGUMENT_INTERNAL : CompositeNodeType
		{
			private POSITIONAL_ARGUMENT_INTERNAL() : base("POSITIONAL_ARGUMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new PositionalArgumentStub();
			}
			public static readonly POSITIONAL_ARGUMENT_INTERNAL INSTANCE = new POSITIONAL_ARGUMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named PREDEFINED_DECLARED_TYPE_USAGE; Create returns a new
		/// PredefinedDeclaredTypeUsageStub. It is a different type from PREDEFINED_TYPE_USAGE, so
		/// code telling the two apart must compare against the right field.
		/// </summary>
		private class PREDEFINED_DECLARED_TYPE_USAGE_INTERNAL : CompositeNodeType
		{
			private PREDEFINED_DECLARED_TYPE_USAGE_INTERNAL() : base("PREDEFINED_DECLARED_TYPE_USAGE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new PredefinedDeclaredTypeUsageStub();
			}
			public static readonly PREDEFINED_DECLARED_TYPE_USAGE_INTERNAL INSTANCE = new PREDEFINED_DECLARED_TYPE_USAGE_INTERNAL();
		}
		/// <summary>
		/// Node type named PREDEFINED_TYPE_USAGE; Create returns a new PredefinedTypeUsageStub.
		/// </summary>
		private class PREDEFINED_TYPE_USAGE_INTERNAL : CompositeNodeType
		{
			private PREDEFINED_TYPE_USAGE_INTERNAL() : base("PREDEFINED_TYPE_USAGE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new PredefinedTypeUsageStub();
			}
			public static readonly PREDEFINED_TYPE_USAGE_INTERNAL INSTANCE = new PREDEFINED_TYPE_USAGE_INTERNAL();
		}
		/// <summary>
		/// Node type named PROPERTY_DECLARATION; Create returns a new PropertyDeclaration. Its
		/// accessors use ACCESSOR_DECLARATION.
		/// </summary>
		private class PROPERTY_DECLARATION_INTERNAL : CompositeNodeType
		{
			private PROPERTY_DECLARATION_INTERNAL() : base("PROPERTY_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new PropertyDeclaration();
			}
			public static readonly PROPERTY_DECLARATION_INTERNAL INSTANCE = new PROPERTY_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named RAISE_EVENT_STATEMENT; Create returns a new RaiseEventStatementStub.
		/// </summary>
		private class RAISE_EVENT_STATEMENT_INTERNAL : CompositeNodeType
		{
			private RAISE_EVENT_STATEMENT_INTERNAL() : base("RAISE_EVENT_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RaiseEventStatementStub();
			}
			public static readonly RAISE_EVENT_STATEMENT_INTERNAL INSTANCE = new RAISE_EVENT_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named REDIM_CLAUSE; Create returns a new RedimClauseStub, distinct from
		/// REDIM_STATEMENT below.
		/// </summary>
		private class REDIM_CLAUSE_INTERNAL : CompositeNodeType
		{
			private REDIM_CLAUSE_INTERNAL() : base("REDIM_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RedimClauseStub();
			}
			public static readonly REDIM_CLAUSE_INTERNAL INSTANCE = new REDIM_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named REDIM_STATEMENT; Create returns a new RedimStatementStub.
		/// </summary>
		private class REDIM_STATEMENT_INTERNAL : CompositeNodeType
		{
			private REDIM_STATEMENT_INTERNAL() : base("REDIM_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RedimStatementStub();
			}
			public static readonly REDIM_STATEMENT_INTERNAL INSTANCE = new REDIM_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named REFERENCE_EXPRESSION; Create returns a new ReferenceExpression, while
		/// REFERENCE_NAME below creates a Stub type.
		/// </summary>
		private class REFERENCE_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private REFERENCE_EXPRESSION_INTERNAL() : base("REFERENCE_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ReferenceExpression();
			}
			public static readonly REFERENCE_EXPRESSION_INTERNAL INSTANCE = new REFERENCE_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named REFERENCE_NAME; Create returns a new ReferenceNameStub.
		/// </summary>
		private class REFERENCE_NAME_INTERNAL : CompositeNodeType
		{
			private REFERENCE_NAME_INTERNAL() : base("REFERENCE_NAME")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ReferenceNameStub();
			}
			public static readonly REFERENCE_NAME_INTERNAL INSTANCE = new REFERENCE_NAME_INTERNAL();
		}
		/// <summary>
		/// Node type named REGION_PREPROCESSOR_DIRECTIVE; Create returns a new
		/// RegionPreprocessorDirectiveStub.
		/// </summary>
		private class REGION_PREPROCESSOR_DIRECTIVE_INTERNAL : CompositeNodeType
		{
			private REGION_PREPROCESSOR_DIRECTIVE_INTERNAL() : base("REGION_PREPROCESSOR_DIRECTIVE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RegionPreprocessorDirectiveStub();
			}
			public static readonly REGION_PREPROCESSOR_DIRECTIVE_INTERNAL INSTANCE = new REGION_PREPROCESSOR_DIRECTIVE_INTERNAL();
		}
		/// <summary>
		/// Node type named RELATIONAL_EXPRESSION; Create returns a new RelationalExpressionStub.
		/// </summary>
		private class RELATIONAL_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private RELATIONAL_EXPRESSION_INTERNAL() : base("RELATIONAL_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RelationalExpressionStub();
			}
			public static readonly RELATIONAL_EXPRESSION_INTERNAL INSTANCE = new RELATIONAL_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named REMOVE_HANDLER_STATEMENT; Create returns a new
		/// RemoveHandlerStatementStub, the counterpart by name of ADD_HANDLER_STATEMENT.
		/// </summary>
		private class REMOVE_HANDLER_STATEMENT_INTERNAL : CompositeNodeType
		{
			private REMOVE_HANDLER_STATEMENT_INTERNAL() : base("REMOVE_HANDLER_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new RemoveHandlerStatementStub();
			}
			public static readonly REMOVE_HANDLER_STATEMENT_INTERNAL INSTANCE = new REMOVE_HANDLER_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named RESUME_STATEMENT; Create returns a new ResumeStatementStub.
		/// </summary>
		private class RESUME_STATEMENT_INTERNAL : CompositeNodeType
		{
			private RESUME_STATEMENT_INTERNAL() : base("RESUME_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ResumeStatementStub();
			}
			public static readonly RESUME_STATEMENT_INTERNAL INSTANCE = new RESUME_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named RETURN_STATEMENT; Create returns a new ReturnStatementStub.
		/// </summary>
		private class RETURN_STATEMENT_INTERNAL : CompositeNodeType
		{
			private RETURN_STATEMENT_INTERNAL() : base("RETURN_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ReturnStatementStub();
			}
			public static readonly RETURN_STATEMENT_INTERNAL INSTANCE = new RETURN_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named SELECT_STATEMENT; Create returns a new SelectStatementStub. Its cases
		/// use CASE_STATEMENT and CASE_CLAUSE.
		/// </summary>
		private class SELECT_STATEMENT_INTERNAL : CompositeNodeType
		{
			private SELECT_STATEMENT_INTERNAL() : base("SELECT_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new SelectStatementStub();
			}
			public static readonly SELECT_STATEMENT_INTERNAL INSTANCE = new SELECT_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named SHIFT_EXPRESSION; Create returns a new ShiftExpressionStub.
		/// </summary>
		private class SHIFT_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private SHIFT_EXPRESSION_INTERNAL() : base("SHIFT_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ShiftExpressionStub();
			}
			public static readonly SHIFT_EXPRESSION_INTERNAL INSTANCE = new SHIFT_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named STOP_STATEMENT; Create returns a new StopStatementStub.
		/// </summary>
		private class STOP_STATEMENT_INTERNAL : CompositeNodeType
		{
			private STOP_STATEMENT_INTERNAL() : base("STOP_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new StopStatementStub();
			}
			public static readonly STOP_STATEMENT_INTERNAL INSTANCE = new STOP_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named STRUCTURE_DECLARATION; Create returns a new StructureDeclaration, with
		/// no Stub suffix.
		/// </summary>
		private class STRUCTURE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private STRUCTURE_DECLARATION_INTERNAL() : base("STRUCTURE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new StructureDeclaration();
			}
			public static readonly STRUCTURE_DECLARATION_INTERNAL INSTANCE = new STRUCTURE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named SUB_DECLARATION; Create returns a new SubDeclarationStub.
		/// </summary>
		private class SUB_DECLARATION_INTERNAL : CompositeNodeType
		{
			private SUB_DECLARATION_INTERNAL() : base("SUB_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new SubDeclarationStub();
			}
			public static readonly SUB_DECLARATION_INTERNAL INSTANCE = new SUB_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named SYNC_LOCK_STATEMENT; Create returns a new SyncLockStatementStub.
		/// </summary>
		private class SYNC_LOCK_STATEMENT_INTERNAL : CompositeNodeType
		{
			private SYNC_LOCK_STATEMENT_INTERNAL() : base("SYNC_LOCK_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new SyncLockStatementStub();
			}
			public static readonly SYNC_LOCK_STATEMENT_INTERNAL INSTANCE = new SYNC_LOCK_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named THROW_STATEMENT; Create returns a new ThrowStatementStub.
		/// </summary>
		private class THROW_STATEMENT_INTERNAL : CompositeNodeType
		{
			private THROW_STATEMENT_INTERNAL() : base("THROW_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new ThrowStatementStub();
			}
			public static readonly THROW_STATEMENT_INTERNAL INSTANCE = new THROW_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named TRY_STATEMENT; Create returns a new TryStatementStub. Its parts use
		/// CATCH_STATEMENT and FINALLY_STATEMENT.
		/// </summary>
		private class TRY_STATEMENT_INTERNAL : CompositeNodeType
		{
			private TRY_STATEMENT_INTERNAL() : base("TRY_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TryStatementStub();
			}
			public static readonly TRY_STATEMENT_INTERNAL INSTANCE = new TRY_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_ARGUMENT_LIST; Create returns a new TypeArgumentListStub, separate
		/// from TYPE_PARAMETER_LIST.
		/// </summary>
		private class TYPE_ARGUMENT_LIST_INTERNAL : CompositeNodeType
		{
			private TYPE_ARGUMENT_LIST_INTERNAL() : base("TYPE_ARGUMENT_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeArgumentListStub();
			}
			public static readonly TYPE_ARGUMENT_LIST_INTERNAL INSTANCE = new TYPE_ARGUMENT_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_IMPLEMENTS_CLAUSE; Create returns a new TypeImplementsClauseStub.
		/// </summary>
		private class TYPE_IMPLEMENTS_CLAUSE_INTERNAL : CompositeNodeType
		{
			private TYPE_IMPLEMENTS_CLAUSE_INTERNAL() : base("TYPE_IMPLEMENTS_CLAUSE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeImplementsClauseStub();
			}
			public static readonly TYPE_IMPLEMENTS_CLAUSE_INTERNAL INSTANCE = new TYPE_IMPLEMENTS_CLAUSE_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_OF_IS_EXPRESSION; Create returns a new TypeOfIsExpressionStub.
		/// </summary>
		private class TYPE_OF_IS_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private TYPE_OF_IS_EXPRESSION_INTERNAL() : base("TYPE_OF_IS_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeOfIsExpressionStub();
			}
			public static readonly TYPE_OF_IS_EXPRESSION_INTERNAL INSTANCE = new TYPE_OF_IS_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_PARAMETER_CONSTRAINT; Create returns a new
		/// TypeParameterConstraintStub. Several constraints are grouped under
		/// TYPE_PARAMETER_CONSTRAINT_LIST.
		/// </summary>
		private class TYPE_PARAMETER_CONSTRAINT_INTERNAL : CompositeNodeType
		{
			private TYPE_PARAMETER_CONSTRAINT_INTERNAL() : base("TYPE_PARAMETER_CONSTRAINT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeParameterConstraintStub();
			}
			public static readonly TYPE_PARAMETER_CONSTRAINT_INTERNAL INSTANCE = new TYPE_PARAMETER_CONSTRAINT_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_PARAMETER_CONSTRAINT_LIST; Create returns a new
		/// TypeParameterConstraintListStub.
		/// </summary>
		private class TYPE_PARAMETER_CONSTRAINT_LIST_INTERNAL : CompositeNodeType
		{
			private TYPE_PARAMETER_CONSTRAINT_LIST_INTERNAL() : base("TYPE_PARAMETER_CONSTRAINT_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeParameterConstraintListStub();
			}
			public static readonly TYPE_PARAMETER_CONSTRAINT_LIST_INTERNAL INSTANCE = new TYPE_PARAMETER_CONSTRAINT_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_PARAMETER_DECLARATION; Create returns a new
		/// TypeParameterDeclaration, with no Stub suffix.
		/// </summary>
		private class TYPE_PARAMETER_DECLARATION_INTERNAL : CompositeNodeType
		{
			private TYPE_PARAMETER_DECLARATION_INTERNAL() : base("TYPE_PARAMETER_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeParameterDeclaration();
			}
			public static readonly TYPE_PARAMETER_DECLARATION_INTERNAL INSTANCE = new TYPE_PARAMETER_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named TYPE_PARAMETER_LIST; Create returns a new TypeParameterListStub.
		/// </summary>
		private class TYPE_PARAMETER_LIST_INTERNAL : CompositeNodeType
		{
			private TYPE_PARAMETER_LIST_INTERNAL() : base("TYPE_PARAMETER_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new TypeParameterListStub();
			}
			public static readonly TYPE_PARAMETER_LIST_INTERNAL INSTANCE = new TYPE_PARAMETER_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named UNARY_NEGATION_EXPRESSION; Create returns a new UnaryNegationExpression,
		/// with no Stub suffix.
		/// </summary>
		private class UNARY_NEGATION_EXPRESSION_INTERNAL : CompositeNodeType
		{
			private UNARY_NEGATION_EXPRESSION_INTERNAL() : base("UNARY_NEGATION_EXPRESSION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new UnaryNegationExpression();
			}
			public static readonly UNARY_NEGATION_EXPRESSION_INTERNAL INSTANCE = new UNARY_NEGATION_EXPRESSION_INTERNAL();
		}
		/// <summary>
		/// Node type named USER_DECLARED_TYPE_USAGE; Create returns a new
		/// UserDeclaredTypeUsageStub. It is a different type from USER_TYPE_USAGE below.
		/// </summary>
		private class USER_DECLARED_TYPE_USAGE_INTERNAL : CompositeNodeType
		{
			private USER_DECLARED_TYPE_USAGE_INTERNAL() : base("USER_DECLARED_TYPE_USAGE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new UserDeclaredTypeUsageStub();
			}
			public static readonly USER_DECLARED_TYPE_USAGE_INTERNAL INSTANCE = new USER_DECLARED_TYPE_USAGE_INTERNAL();
		}
		/// <summary>
		/// Node type named USER_TYPE_USAGE; Create returns a new UserTypeUsageStub.
		/// </summary>
		private class USER_TYPE_USAGE_INTERNAL : CompositeNodeType
		{
			private USER_TYPE_USAGE_INTERNAL() : base("USER_TYPE_USAGE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new UserTypeUsageStub();
			}
			public static readonly USER_TYPE_USAGE_INTERNAL INSTANCE = new USER_TYPE_USAGE_INTERNAL();
		}
		/// <summary>
		/// Node type named USING_STATEMENT; Create returns a new UsingStatementStub. Its declared
		/// variable uses USING_VARIABLE_DECLARATION.
		/// </summary>
		private class USING_STATEMENT_INTERNAL : CompositeNodeType
		{
			private USING_STATEMENT_INTERNAL() : base("USING_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new UsingStatementStub();
			}
			public static readonly USING_STATEMENT_INTERNAL INSTANCE = new USING_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named USING_VARIABLE_DECLARATION; Create returns a new
		/// UsingVariableDeclaration, with no Stub suffix.
		/// </summary>
		private class USING_VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private USING_VARIABLE_DECLARATION_INTERNAL() : base("USING_VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new UsingVariableDeclaration();
			}
			public static readonly USING_VARIABLE_DECLARATION_INTERNAL INSTANCE = new USING_VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named V_B_FILE; Create returns a new VBFile. The name string keeps the
		/// underscores between the letters, exactly as the public field does.
		/// </summary>
		private class V_B_FILE_INTERNAL : CompositeNodeType
		{
			private V_B_FILE_INTERNAL() : base("V_B_FILE")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new VBFile();
			}
			public static readonly V_B_FILE_INTERNAL INSTANCE = new V_B_FILE_INTERNAL();
		}
		/// <summary>
		/// Node type named V_B_IDENTIFIER; Create returns a new VBIdentifier.
		/// </summary>
		private class V_B_IDENTIFIER_INTERNAL : CompositeNodeType
		{
			private V_B_IDENTIFIER_INTERNAL() : base("V_B_IDENTIFIER")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new VBIdentifier();
			}
			public static readonly V_B_IDENTIFIER_INTERNAL INSTANCE = new V_B_IDENTIFIER_INTERNAL();
		}
		/// <summary>
		/// Node type named VARIABLE_DECLARATION; Create returns a new VariableDeclaration, while
		/// VARIABLE_DECLARATION_LIST below creates a Stub type.
		/// </summary>
		private class VARIABLE_DECLARATION_INTERNAL : CompositeNodeType
		{
			private VARIABLE_DECLARATION_INTERNAL() : base("VARIABLE_DECLARATION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new VariableDeclaration();
			}
			public static readonly VARIABLE_DECLARATION_INTERNAL INSTANCE = new VARIABLE_DECLARATION_INTERNAL();
		}
		/// <summary>
		/// Node type named VARIABLE_DECLARATION_LIST; Create returns a new
		/// VariableDeclarationListStub.
		/// </summary>
		private class VARIABLE_DECLARATION_LIST_INTERNAL : CompositeNodeType
		{
			private VARIABLE_DECLARATION_LIST_INTERNAL() : base("VARIABLE_DECLARATION_LIST")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new VariableDeclarationListStub();
			}
			public static readonly VARIABLE_DECLARATION_LIST_INTERNAL INSTANCE = new VARIABLE_DECLARATION_LIST_INTERNAL();
		}
		/// <summary>
		/// Node type named WHILE_STATEMENT; Create returns a new WhileStatementStub.
		/// </summary>
		private class WHILE_STATEMENT_INTERNAL : CompositeNodeType
		{
			private WHILE_STATEMENT_INTERNAL() : base("WHILE_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new WhileStatementStub();
			}
			public static readonly WHILE_STATEMENT_INTERNAL INSTANCE = new WHILE_STATEMENT_INTERNAL();
		}
		/// <summary>
		/// Node type named WHILE_UNTIL_CONDITION; Create returns a new WhileUntilConditionStub.
		/// </summary>
		private class WHILE_UNTIL_CONDITION_INTERNAL : CompositeNodeType
		{
			private WHILE_UNTIL_CONDITION_INTERNAL() : base("WHILE_UNTIL_CONDITION")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new WhileUntilConditionStub();
			}
			public static readonly WHILE_UNTIL_CONDITION_INTERNAL INSTANCE = new WHILE_UNTIL_CONDITION_INTERNAL();
		}
		/// <summary>
		/// Node type named WITH_STATEMENT; Create returns a new WithStatementStub. Like the others,
		/// its INSTANCE is read by the WITH_STATEMENT field during ElementType's static
		/// initialization.
		/// </summary>
		private class WITH_STATEMENT_INTERNAL : CompositeNodeType
		{
			private WITH_STATEMENT_INTERNAL() : base("WITH_STATEMENT")
			{
			}
			public override LanguageType LanguageType
			{
				get
				{
					return LanguageType.VBASIC;
				}
			}
			public override CompositeElement Create()
			{
				return new WithStatementStub();
			}
			public static readonly WITH_STATEMENT_INTERNAL INSTANCE = new WITH_STATEMENT_INTERNAL();
		}
	}
}
