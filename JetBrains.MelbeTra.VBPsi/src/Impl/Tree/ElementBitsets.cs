/*
 * Groups VB syntax node element types into static NodeTypeSet tables, so code can test a node's
 * kind by category with one lookup instead of comparing it against each ElementType. Each field is
 * built once, during static initialization, from a fixed list of ElementType values. Membership is
 * tested by indexing a set with a node's type, as PositionalArgumentStub does with its own copy of
 * the expression list. Several sets are unions or subsets of others, so a new element kind may
 * have to be added to more than one list here and to any copies kept in node classes.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  #region Using Directives

  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  #endregion

  /// <summary>
  /// The class declares only static fields and no instance members, so its sets are reached through
  /// the type name.
  /// </summary>
  public sealed class ElementBitsets
  {
    /// <summary>
    /// Argument node kinds: an argument may be empty, named or positional, and a node counts as an
    /// argument only when its type is one of these three.
    /// </summary>
    public static NodeTypeSet ARGUMENT_BIT_SET = new NodeTypeSet
        (
          ElementType.EMPTY_ARGUMENT,
          ElementType.NAMED_ARGUMENT,
          ElementType.POSITIONAL_ARGUMENT
        );
    /// <summary>
    /// Both array modifier kinds, rank-only and sized, so one test matches either form.
    /// </summary>
    public static NodeTypeSet ARRAY_MODIFIER_BIT_SET = new NodeTypeSet
        (
          ElementType.ARRAY_RANK_MODIFIER,
          ElementType.ARRAY_SIZE_MODIFIER
        );
    /// <summary>
    /// Declared type usages, split into predefined and user-declared kinds; TYPE_USAGE_BIT_SET
    /// below holds a separate pair, and the two sets share no element type.
    /// </summary>
    public static NodeTypeSet DECLARED_TYPE_USAGE_BIT_SET = new NodeTypeSet
        (
          ElementType.PREDEFINED_DECLARED_TYPE_USAGE,
          ElementType.USER_DECLARED_TYPE_USAGE
        );
    /// <summary>
    /// Every expression kind, 30 in all: the 13 of PRIMARY_EXPRESSION_BIT_SET, plus the 14 of
    /// V_B_BINARY_EXPRESSION_BIT_SET, plus LOGICAL_NOT, TYPE_OF_IS and UNARY_NEGATION, giving 13 +
    /// 14 + 3 = 30. Keeping this list in step with those subsets, with VARIABLE_INITIALIZER_BIT_SET
    /// and with CHILD_ROLE_0 in PositionalArgumentStub keeps these relations true.
    /// </summary>
    public static NodeTypeSet EXPRESSION_BIT_SET = new NodeTypeSet
        (
          ElementType.ADDITIVE_EXPRESSION,
          ElementType.ADDRESS_OF_EXPRESSION,
          ElementType.ARRAY_CREATION_EXPRESSION,
          ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
          ElementType.CAST_EXPRESSION,
          ElementType.CONCATENATION_EXPRESSION,
          ElementType.DICTIONARY_ACCESS_EXPRESSION,
          ElementType.EXPONENTIATION_EXPRESSION,
          ElementType.GET_TYPE_EXPRESSION,
          ElementType.INDEX_EXPRESSION,
          ElementType.INSTANCE_EXPRESSION,
          ElementType.INTEGER_DIVISION_EXPRESSION,
          ElementType.IS_EXPRESSION,
          ElementType.IS_NOT_EXPRESSION,
          ElementType.LIKE_EXPRESSION,
          ElementType.LITERAL_EXPRESSION,
          ElementType.LOGICAL_AND_EXPRESSION,
          ElementType.LOGICAL_NOT_EXPRESSION,
          ElementType.LOGICAL_OR_EXPRESSION,
          ElementType.LOGICAL_XOR_EXPRESSION,
          ElementType.MODULUS_EXPRESSION,
          ElementType.MULTIPLICATIVE_EXPRESSION,
          ElementType.NAMESPACE_PREFIX_EXPRESSION,
          ElementType.OBJECT_CREATION_EXPRESSION,
          ElementType.PARENTHESIZED_EXPRESSION,
          ElementType.REFERENCE_EXPRESSION,
          ElementType.RELATIONAL_EXPRESSION,
          ElementType.SHIFT_EXPRESSION,
          ElementType.TYPE_OF_IS_EXPRESSION,
          ElementType.UNARY_NEGATION_EXPRESSION
        );
    /// <summary>
    /// Handles and Implements clauses share one set, so either can be matched with a single test.
    /// </summary>
    public static NodeTypeSet HANDLES_OR_IMPLEMENTS_CLAUSE_BIT_SET = new NodeTypeSet
        (
          ElementType.HANDLES_CLAUSE,
          ElementType.IMPLEMENTS_CLAUSE
        );
    /// <summary>
    /// The two import clause forms, alias and namespace.
    /// </summary>
    public static NodeTypeSet IMPORT_CLAUSE_BIT_SET = new NodeTypeSet
        (
          ElementType.IMPORT_ALIAS_CLAUSE,
          ElementType.IMPORT_NAMESPACE_CLAUSE
        );
    /// <summary>
    /// Loop statements; all four are also in STATEMENT_BIT_SET, so a loop test is a narrower form
    /// of the statement test.
    /// </summary>
    public static NodeTypeSet LOOP_STATEMENT_BIT_SET = new NodeTypeSet
        (
          ElementType.DO_LOOP_STATEMENT,
          ElementType.FOR_EACH_STATEMENT,
          ElementType.FOR_STATEMENT,
          ElementType.WHILE_STATEMENT
        );
    /// <summary>
    /// Method-like declarations, including the external ones; every member is also in
    /// TYPE_MEMBER_DECLARATION_BIT_SET. Constructors, operators and properties are not in this set.
    /// </summary>
    public static NodeTypeSet METHOD_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.EXTERNAL_FUNCTION_DECLARATION,
          ElementType.EXTERNAL_SUB_DECLARATION,
          ElementType.FUNCTION_DECLARATION,
          ElementType.SUB_DECLARATION
        );
    /// <summary>
    /// The six kinds of TYPE_DECLARATION_BIT_SET plus NAMESPACE_DECLARATION, so a nested namespace
    /// matches here but not as a type declaration.
    /// </summary>
    public static NodeTypeSet NAMESPACE_MEMBER_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.CLASS_DECLARATION,
          ElementType.DELEGATE_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.MODULE_DECLARATION,
          ElementType.NAMESPACE_DECLARATION,
          ElementType.STRUCTURE_DECLARATION
        );
    /// <summary>
    /// Array and object creation expressions; both are also in PRIMARY_EXPRESSION_BIT_SET and
    /// EXPRESSION_BIT_SET.
    /// </summary>
    public static NodeTypeSet NEW_EXPRESSION_BIT_SET = new NodeTypeSet
        (
          ElementType.ARRAY_CREATION_EXPRESSION,
          ElementType.OBJECT_CREATION_EXPRESSION
        );
    /// <summary>
    /// The nine preprocessor directive kinds, holding both the opening and closing forms of the If,
    /// Region and ExternalSource pairs, so one test matches either end of a pair.
    /// </summary>
    public static NodeTypeSet PREPROCESSOR_DIRECTIVE_BIT_SET = new NodeTypeSet
        (
          ElementType.CONST_PREPROCESSOR_DIRECTIVE,
          ElementType.ELSE_IF_PREPROCESSOR_DIRECTIVE,
          ElementType.ELSE_PREPROCESSOR_DIRECTIVE,
          ElementType.END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE,
          ElementType.END_IF_PREPROCESSOR_DIRECTIVE,
          ElementType.END_REGION_PREPROCESSOR_DIRECTIVE,
          ElementType.EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE,
          ElementType.IF_PREPROCESSOR_DIRECTIVE,
          ElementType.REGION_PREPROCESSOR_DIRECTIVE
        );
    /// <summary>
    /// Primary expressions: the 13 expression kinds that are neither binary operators nor
    /// LOGICAL_NOT, TYPE_OF_IS or UNARY_NEGATION. This set lies inside EXPRESSION_BIT_SET and
    /// contains NEW_EXPRESSION_BIT_SET.
    /// </summary>
    public static NodeTypeSet PRIMARY_EXPRESSION_BIT_SET = new NodeTypeSet
        (
          ElementType.ADDRESS_OF_EXPRESSION,
          ElementType.ARRAY_CREATION_EXPRESSION,
          ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
          ElementType.CAST_EXPRESSION,
          ElementType.DICTIONARY_ACCESS_EXPRESSION,
          ElementType.GET_TYPE_EXPRESSION,
          ElementType.INDEX_EXPRESSION,
          ElementType.INSTANCE_EXPRESSION,
          ElementType.LITERAL_EXPRESSION,
          ElementType.NAMESPACE_PREFIX_EXPRESSION,
          ElementType.OBJECT_CREATION_EXPRESSION,
          ElementType.PARENTHESIZED_EXPRESSION,
          ElementType.REFERENCE_EXPRESSION
        );
    /// <summary>
    /// Statement kinds, including the four loops of LOOP_STATEMENT_BIT_SET and clause-level parts
    /// such as CASE, CATCH, ELSE, ELSE_IF and FINALLY statements, so those sub-blocks also count as
    /// statements when tested here.
    /// </summary>
    public static NodeTypeSet STATEMENT_BIT_SET = new NodeTypeSet
        (
          ElementType.ADD_HANDLER_STATEMENT,
          ElementType.ASSIGNMENT_STATEMENT,
          ElementType.CASE_STATEMENT,
          ElementType.CATCH_STATEMENT,
          ElementType.CONTINUE_STATEMENT,
          ElementType.DO_LOOP_STATEMENT,
          ElementType.DO_LOOP_STATEMENT,
          ElementType.ELSE_IF_STATEMENT,
          ElementType.ELSE_STATEMENT,
          ElementType.END_STATEMENT,
          ElementType.ERASE_STATEMENT,
          ElementType.ERROR_STATEMENT,
          ElementType.EXIT_STATEMENT,
          ElementType.FINALLY_STATEMENT,
          ElementType.FOR_EACH_STATEMENT,
          ElementType.FOR_EACH_STATEMENT,
          ElementType.FOR_STATEMENT,
          ElementType.FOR_STATEMENT,
          ElementType.GOTO_STATEMENT,
          ElementType.IF_STATEMENT,
          ElementType.INVOCATION_STATEMENT,
          ElementType.LABEL_STATEMENT,
          ElementType.LOCAL_DECLARATION_STATEMENT,
          ElementType.ON_ERROR_STATEMENT,
          ElementType.RAISE_EVENT_STATEMENT,
          ElementType.REDIM_STATEMENT,
          ElementType.REMOVE_HANDLER_STATEMENT,
          ElementType.RESUME_STATEMENT,
          ElementType.RETURN_STATEMENT,
          ElementType.SELECT_STATEMENT,
          ElementType.STOP_STATEMENT,
          ElementType.SYNC_LOCK_STATEMENT,
          ElementType.THROW_STATEMENT,
          ElementType.TRY_STATEMENT,
          ElementType.USING_STATEMENT,
          ElementType.WHILE_STATEMENT,
          ElementType.WHILE_STATEMENT,
          ElementType.WITH_STATEMENT
        );
    /// <summary>
    /// Type declarations: class, delegate, enum, interface, module and structure. Leaving out
    /// NAMESPACE_DECLARATION is the only difference from NAMESPACE_MEMBER_DECLARATION_BIT_SET.
    /// </summary>
    public static NodeTypeSet TYPE_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.CLASS_DECLARATION,
          ElementType.DELEGATE_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.MODULE_DECLARATION,
          ElementType.STRUCTURE_DECLARATION
        );
    /// <summary>
    /// Type member declarations, 16 kinds: the nested types other than modules, plus constants,
    /// constructors, enum members, events, operators, properties, variables and all of
    /// METHOD_DECLARATION_BIT_SET. Accessor, parameter and type parameter declarations are not
    /// included.
    /// </summary>
    public static NodeTypeSet TYPE_MEMBER_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.CLASS_DECLARATION,
          ElementType.CONSTANT_DECLARATION,
          ElementType.CONSTRUCTOR_DECLARATION,
          ElementType.DELEGATE_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.ENUM_MEMBER_DECLARATION,
          ElementType.EVENT_DECLARATION,
          ElementType.EXTERNAL_FUNCTION_DECLARATION,
          ElementType.EXTERNAL_SUB_DECLARATION,
          ElementType.FUNCTION_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.OPERATOR_DECLARATION,
          ElementType.PROPERTY_DECLARATION,
          ElementType.STRUCTURE_DECLARATION,
          ElementType.SUB_DECLARATION,
          ElementType.VARIABLE_DECLARATION
        );
    /// <summary>
    /// Member-owning declarations: the type declarations without DELEGATE_DECLARATION, so a
    /// delegate matches TYPE_DECLARATION_BIT_SET but not this set.
    /// </summary>
    public static NodeTypeSet TYPE_MEMBER_OWNER_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.CLASS_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.MODULE_DECLARATION,
          ElementType.STRUCTURE_DECLARATION
        );
    /// <summary>
    /// Predefined and user type usages, disjoint from DECLARED_TYPE_USAGE_BIT_SET, so a node's type
    /// can match at most one of the two sets.
    /// </summary>
    public static NodeTypeSet TYPE_USAGE_BIT_SET = new NodeTypeSet
        (
          ElementType.PREDEFINED_TYPE_USAGE,
          ElementType.USER_TYPE_USAGE
        );
    /// <summary>
    /// Binary operator expressions, 14 kinds: Is, IsNot and Like alongside the arithmetic,
    /// concatenation, logical, relational and shift forms. LOGICAL_NOT and UNARY_NEGATION take one
    /// operand and are not listed.
    /// </summary>
    public static NodeTypeSet V_B_BINARY_EXPRESSION_BIT_SET = new NodeTypeSet
        (
          ElementType.ADDITIVE_EXPRESSION,
          ElementType.CONCATENATION_EXPRESSION,
          ElementType.EXPONENTIATION_EXPRESSION,
          ElementType.INTEGER_DIVISION_EXPRESSION,
          ElementType.IS_EXPRESSION,
          ElementType.IS_NOT_EXPRESSION,
          ElementType.LIKE_EXPRESSION,
          ElementType.LOGICAL_AND_EXPRESSION,
          ElementType.LOGICAL_OR_EXPRESSION,
          ElementType.LOGICAL_XOR_EXPRESSION,
          ElementType.MODULUS_EXPRESSION,
          ElementType.MULTIPLICATIVE_EXPRESSION,
          ElementType.RELATIONAL_EXPRESSION,
          ElementType.SHIFT_EXPRESSION
        );
    /// <summary>
    /// The broadest declaration set: everything in TYPE_MEMBER_DECLARATION_BIT_SET plus accessor,
    /// module, namespace, parameter and type parameter declarations, so parameters and type
    /// parameters count as declarations here although they are not type members.
    /// </summary>
    public static NodeTypeSet V_B_DECLARATION_BIT_SET = new NodeTypeSet
        (
          ElementType.ACCESSOR_DECLARATION,
          ElementType.CLASS_DECLARATION,
          ElementType.CLASS_DECLARATION,
          ElementType.CONSTANT_DECLARATION,
          ElementType.CONSTRUCTOR_DECLARATION,
          ElementType.DELEGATE_DECLARATION,
          ElementType.DELEGATE_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.ENUM_DECLARATION,
          ElementType.ENUM_MEMBER_DECLARATION,
          ElementType.EVENT_DECLARATION,
          ElementType.EXTERNAL_FUNCTION_DECLARATION,
          ElementType.EXTERNAL_SUB_DECLARATION,
          ElementType.FUNCTION_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.INTERFACE_DECLARATION,
          ElementType.MODULE_DECLARATION,
          ElementType.MODULE_DECLARATION,
          ElementType.NAMESPACE_DECLARATION,
          ElementType.OPERATOR_DECLARATION,
          ElementType.PARAMETER_DECLARATION,
          ElementType.PROPERTY_DECLARATION,
          ElementType.STRUCTURE_DECLARATION,
          ElementType.STRUCTURE_DECLARATION,
          ElementType.SUB_DECLARATION,
          ElementType.TYPE_PARAMETER_DECLARATION,
          ElementType.VARIABLE_DECLARATION
        );
    /// <summary>
    /// Everything in EXPRESSION_BIT_SET, all 30 kinds, plus ARRAY_ELEMENT_INITIALIZER, so an array
    /// element initializer is accepted as a variable initializer even though EXPRESSION_BIT_SET
    /// leaves it out.
    /// </summary>
    public static NodeTypeSet VARIABLE_INITIALIZER_BIT_SET = new NodeTypeSet
        (
          ElementType.ADDITIVE_EXPRESSION,
          ElementType.ADDRESS_OF_EXPRESSION,
          ElementType.ARRAY_CREATION_EXPRESSION,
          ElementType.ARRAY_ELEMENT_INITIALIZER,
          ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
          ElementType.CAST_EXPRESSION,
          ElementType.CONCATENATION_EXPRESSION,
          ElementType.DICTIONARY_ACCESS_EXPRESSION,
          ElementType.EXPONENTIATION_EXPRESSION,
          ElementType.GET_TYPE_EXPRESSION,
          ElementType.INDEX_EXPRESSION,
          ElementType.INSTANCE_EXPRESSION,
          ElementType.INTEGER_DIVISION_EXPRESSION,
          ElementType.IS_EXPRESSION,
          ElementType.IS_NOT_EXPRESSION,
          ElementType.LIKE_EXPRESSION,
          ElementType.LITERAL_EXPRESSION,
          ElementType.LOGICAL_AND_EXPRESSION,
          ElementType.LOGICAL_NOT_EXPRESSION,
          ElementType.LOGICAL_OR_EXPRESSION,
          ElementType.LOGICAL_XOR_EXPRESSION,
          ElementType.MODULUS_EXPRESSION,
          ElementType.MULTIPLICATIVE_EXPRESSION,
          ElementType.NAMESPACE_PREFIX_EXPRESSION,
          ElementType.OBJECT_CREATION_EXPRESSION,
          ElementType.PARENTHESIZED_EXPRESSION,
          ElementType.REFERENCE_EXPRESSION,
          ElementType.RELATIONAL_EXPRESSION,
          ElementType.SHIFT_EXPRESSION,
          ElementType.TYPE_OF_IS_EXPRESSION,
          ElementType.UNARY_NEGATION_EXPRESSION
        );
  }
}
