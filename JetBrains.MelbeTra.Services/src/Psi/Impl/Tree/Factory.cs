/*
 * Turns an element type code into a new composite tree node of the class that implements that
 * construct. createCompositeElement is one static switch with no fields or other state. Each call
 * constructs a new object, so nodes are never shared between trees or between calls. A code with
 * no case gives null, so callers must either check the result or pass only composite element
 * codes. The private constructor means no instance is ever made, and all use goes through the
 * static method.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Builds the composite node class that stands for an element type code; the parser and the
  /// node factories call it with the codes of ElementType.
  /// </summary>
  internal class Factory
  {
    /// <summary>
    /// Private and empty so that the class cannot be instantiated; the static factory method is its
    /// only entry point.
    /// </summary>
    private Factory()
    {
    }

    /// <summary>
    /// Allocates on every call: two calls with the same code give two distinct nodes, each with no
    /// parent and no children, ready to be filled by the parser or attached by a tree modification.
    /// The result is typed as CompositeElement, and callers cast it to the node interface they
    /// expect.
    /// </summary>
    public static CompositeElement createCompositeElement(short type)
    {
      // C# case labels must be distinct compile-time constants, so every ElementType code used
      // here has to be a constant, and two codes with the same value would stop this switch from
      // compiling.
      switch (type)
      {
        // Where a case constructs a class whose name ends in Stub, that class is concrete, since
        // it is instantiated directly here. Where the stub is abstract, the case constructs its
        // concrete subclass instead.
        case ElementType.ACCESSOR_DECLARATION:
          return new AccessorDeclaration();
        case ElementType.ADDITIVE_EXPRESSION:
          return new AdditiveExpressionStub();
        case ElementType.ARGUMENT:
          return new Argument();
        case ElementType.ARGUMENT_LIST:
          return new ArgumentList();
        case ElementType.ARRAY_CREATION_EXPRESSION:
          return new ArrayCreationExpression();
        case ElementType.ARRAY_INITIALIZER:
          return new ArrayInitializerStub();
        case ElementType.AS_EXPRESSION:
          return new AsExpression();
        case ElementType.ASSIGNMENT_EXPRESSION:
          return new AssignmentExpression();
        case ElementType.ATTRIBUTE:
          return new Attribute();
        case ElementType.ATTRIBUTE_LIST:
          return new AttributeListStub();
        case ElementType.ATTRIBUTE_SECTION:
          return new AttributeSectionStub();
        case ElementType.ATTRIBUTE_SECTION_LIST:
          return new AttributeSectionListStub();
        case ElementType.BASE_EXPRESSION:
          return new BaseExpression();
        case ElementType.BITWISE_AND_EXPRESSION:
          return new BitwiseAndExpressionStub();
        case ElementType.BITWISE_EXCLUSIVE_OR_EXPRESSION:
          return new BitwiseExclusiveOrExpressionStub();
        case ElementType.BITWISE_INCLUSIVE_OR_EXPRESSION:
          return new BitwiseInclusiveOrExpressionStub();
        case ElementType.BLOCK:
          return new Block();
        case ElementType.BREAK_STATEMENT:
          return new BreakStatementStub();
        case ElementType.CAST_EXPRESSION:
          return new CastExpression();
        case ElementType.CATCH_VARIABLE_DECLARATION:
          return new CatchVariableDeclaration();
        case ElementType.CHECKED_EXPRESSION:
          return new CheckedExpression();
        case ElementType.CHECKED_STATEMENT:
          return new CheckedStatementStub();
        case ElementType.CLASS_BODY:
          return new ClassBody();
        case ElementType.CLASS_DECLARATION:
          return new ClassDeclaration();
        case ElementType.CONDITIONAL_AND_EXPRESSION:
          return new ConditionalAndExpression();
        case ElementType.CONDITIONAL_OR_EXPRESSION:
          return new ConditionalOrExpression();
        case ElementType.CONDITIONAL_TERNARY_EXPRESSION:
          return new ConditionalTernaryExpression();
        // ConstantDeclarationStub is abstract, so its concrete subclass is built here. The stub's
        // constructor passes ElementType.CONSTANT_DECLARATION to the base, so the node's type
        // equals the requested code. That matters because a parent's GetChildRole compares child
        // types to give a constant its declarator role.
        case ElementType.CONSTANT_DECLARATION:
          return new ConstantDeclaration();
        case ElementType.CONSTRUCTOR_DECLARATION:
          return new ConstructorDeclaration();
        case ElementType.CONSTRUCTOR_INITIALIZER:
          return new ConstructorInitializer();
        case ElementType.CONTINUE_STATEMENT:
          return new ContinueStatementStub();
        case ElementType.CONVERSION_OPERATOR_DECLARATION:
          return new ConversionOperatorDeclaration();
        case ElementType.DECLARATION_STATEMENT:
          return new DeclarationStatement();
        case ElementType.DECLARED_TYPE_USAGE:
          return new DeclaredTypeUsageStub();
        case ElementType.DELEGATE_DECLARATION:
          return new DelegateDeclaration();
        case ElementType.DESTRUCTOR_DECLARATION:
          return new DestructorDeclaration();
        case ElementType.DO_STATEMENT:
          return new DoStatementStub();
        case ElementType.ELEMENT_ACCESS_EXPRESSION:
          return new ElementAccessExpression();
        case ElementType.EMPTY_STATEMENT:
          return new EmptyStatementStub();
        case ElementType.ENUM_BASE:
          return new EnumBaseStub();
        case ElementType.ENUM_BODY:
          return new EnumBody();
        case ElementType.ENUM_DECLARATION:
          return new EnumDeclaration();
        case ElementType.ENUM_MEMBER_DECLARATION:
          return new EnumMemberDeclaration();
        case ElementType.EQUALITY_EXPRESSION:
          return new EqualityExpression();
        case ElementType.EVENT_DECLARATION:
          return new EventDeclaration();
        case ElementType.EXPRESSION_INITIALIZER:
          return new ExpressionInitializerStub();
        case ElementType.EXPRESSION_STATEMENT:
          return new ExpressionStatementStub();
        case ElementType.EXTENDS_LIST:
          return new ExtendsList();
        // The node built here is one field of a declaration such as "int a, b;". Its type,
        // modifiers and attributes are reached through its parent, which is built by the
        // MULTIPLE_FIELD_DECLARATION case. A field parsed without that parent reports a null type
        // usage, which gives an unknown type and private access.
        case ElementType.FIELD_DECLARATION:
          return new FieldDeclaration();
        case ElementType.FOR_INITIALIZER:
          return new ForInitializerStub();
        case ElementType.FOR_ITERATOR:
          return new ForIteratorStub();
        case ElementType.FOREACH_HEADER:
          return new ForeachHeaderStub();
        case ElementType.FORMAL_PARAMETER_LIST:
          return new FormalParameterListStub();
        case ElementType.GOTO_STATEMENT:
          return new GotoStatementStub();
        case ElementType.IF_STATEMENT:
          return new IfStatement();
        case ElementType.INDEXER_DECLARATION:
          return new IndexerDeclaration();
        case ElementType.INTERFACE_DECLARATION:
          return new InterfaceDeclaration();
        case ElementType.INVOCATION_EXPRESSION:
          return new InvocationExpression();
        case ElementType.IS_EXPRESSION:
          return new IsExpression();
        case ElementType.LABEL_DECLARATION:
          return new LabelDeclaration();
        case ElementType.LABEL_REFERENCE_ELEMENT:
          return new LabelReferenceElement();
        case ElementType.LABEL_STATEMENT:
          return new LabelStatementStub();
        case ElementType.LITERAL_EXPRESSION:
          return new LiteralExpression();
        case ElementType.LOCAL_CONSTANT_DECLARATION:
          return new LocalConstantDeclaration();
        case ElementType.LOCAL_VARIABLE_DECLARATION:
          return new LocalVariableDeclaration();
        case ElementType.LOCK_STATEMENT:
          return new LockStatementStub();
        case ElementType.METHOD_DECLARATION:
          return new MethodDeclaration();
        // Constants and fields have no modifiers list of their own. Their ModifiersList is the one
        // under the enclosing multiple declaration, which is created by this same case.
        case ElementType.MODIFIERS_LIST:
          return new ModifiersList();
        // ConstantDeclarationStub.DeclarationInternal accepts its parent only if the parent is a
        // MultipleConstantDeclarationStub that gives the constant the DECLARATOR role. Without
        // such a parent, ModifiersList and TypeUsage return null and Attributes returns an empty
        // array.
        case ElementType.MULTIPLE_CONSTANT_DECLARATION:
          return new MultipleConstantDeclaration();
        case ElementType.MULTIPLE_EVENT_DECLARATION:
          return new MultipleEventDeclaration();
        // FieldDeclaration.SetType casts MultipleDeclaration to MultipleFieldDeclarationStub after
        // extracting the field. A field's parent must therefore be of that class for type changes
        // to work.
        case ElementType.MULTIPLE_FIELD_DECLARATION:
          return new MultipleFieldDeclaration();
        case ElementType.MULTIPLE_LOCAL_CONSTANT_DECLARATION:
          return new MultipleLocalConstantDeclarationStub();
        case ElementType.MULTIPLE_LOCAL_VARIABLE_DECLARATION:
          return new MultipleLocalVariableDeclarationStub();
        case ElementType.MULTIPLICATIVE_EXPRESSION:
          return new MultiplicativeExpressionStub();
        case ElementType.NAMESPACE_BODY:
          return new NamespaceBody();
        case ElementType.PARAMETER_DECLARATION:
          return new ParameterDeclaration();
        case ElementType.RANK_SPECIFIER:
          return new RankSpecifierStub();
        case ElementType.RELATIONAL_EXPRESSION:
          return new RelationalExpression();
        case ElementType.RETURN_STATEMENT:
          return new ReturnStatementStub();
        case ElementType.SHIFT_EXPRESSION:
          return new ShiftExpressionStub();
        case ElementType.SPECIFIC_CATCH_CLAUSE:
          return new SpecificCatchClause();
        case ElementType.SWITCH_STATEMENT:
          return new SwitchStatementStub();
        case ElementType.THROW_STATEMENT:
          return new ThrowStatementStub();
        case ElementType.TRY_STATEMENT:
          return new TryStatementStub();
        case ElementType.UNCHECKED_STATEMENT:
          return new UncheckedStatementStub();
        case ElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER:
          return new UnsafeCodeFixedPointerInitializerStub();
        case ElementType.UNSAFE_CODE_FIXED_STATEMENT:
          return new UnsafeCodeFixedStatementStub();
        case ElementType.UNSAFE_CODE_POINTER:
          return new UnsafeCodePointerStub();
        case ElementType.UNSAFE_CODE_STACK_ALLOC_INITIALIZER:
          return new UnsafeCodeStackAllocInitializerStub();
        case ElementType.UNSAFE_CODE_UNSAFE_STATEMENT:
          return new UnsafeCodeUnsafeStatementStub();
        case ElementType.USING_LIST:
          return new UsingListStub();
        case ElementType.USING_NAMESPACE_DIRECTIVE:
          return new UsingNamespaceDirectiveStub();
        case ElementType.WHILE_STATEMENT:
          return new WhileStatementStub();
        // The cases after this point are not in alphabetical order. Order has no effect on which
        // case a switch picks, so a new code can be added anywhere as long as its value differs
        // from every existing label.
        case ElementType.TYPE_ARGUMENT_LIST:
          return new TypeArgumentList();
        case ElementType.TYPE_PARAMETER_LIST:
          return new TypeParameterList();
        case ElementType.TYPE_PARAMETER_DECLARATION:
          return new TypeParameterDeclaration();
        case ElementType.TYPE_PARAMETER_CONSTRAINTS_CLAUSE:
          return new TypeParameterConstraintsClause();
        case ElementType.ANONYMOUS_METHOD_EXPRESSION:
          return new AnonymousMethodExpression();
        // The root of a parse is built through the same switch as any inner node, so a new file
        // node starts with no manager, token buffer or project item until the caller sets them.
        case ElementType.FILE:
          return new File();
        case ElementType.NAMESPACE_DECLARATION:
          return new NamespaceDeclaration();
        case ElementType.OWNER_QUALIFICATION:
          return new OwnerQualification();
        case ElementType.OBJECT_CREATION_EXPRESSION:
          return new ObjectCreationExpression();
        case ElementType.PROPERTY_ASSIGNMENT:
          return new PropertyAssignment();
        case ElementType.PROPERTY_DECLARATION:
          return new PropertyDeclaration();
        case ElementType.REFERENCE_EXPRESSION:
          return new ReferenceExpression();
        case ElementType.REFERENCE_NAME:
          return new ReferenceName();
        case ElementType.SIGN_OPERATOR_DECLARATION:
          return new SignOperatorDeclaration();
        case ElementType.FOR_STATEMENT:
          return new ForStatement();
        case ElementType.FOREACH_STATEMENT:
          return new ForeachStatement();
        case ElementType.FOREACH_VARIABLE_DECLARATION:
          return new ForeachVariableDeclaration();
        case ElementType.GENERAL_CATCH_CLAUSE:
          return new GeneralCatchClause();
        case ElementType.GOTO_CASE_STATEMENT:
          return new GotoCaseStatement();
        case ElementType.PARENTHESIZED_EXPRESSION:
          return new ParenthesizedExpression();
        case ElementType.POSTFIX_OPERATOR_EXPRESSION:
          return new PostfixOperatorExpression();
        case ElementType.PREDEFINED_TYPE_REFERENCE:
          return new PredefinedTypeReference();
        case ElementType.STRUCT_DECLARATION:
          return new StructDeclaration();
        case ElementType.SWITCH_LABEL_STATEMENT:
          return new SwitchLabelStatement();
        case ElementType.THIS_EXPRESSION:
          return new ThisExpression();
        // Every node this method returns is a CompositeElement. A type usage built here therefore
        // passes the CompositeElement cast in ScalarTypeName, which then searches its children for
        // the CSHARP_TYPE role.
        case ElementType.TYPE_USAGE:
          return new TypeUsage();
        case ElementType.TYPEOF_EXPRESSION:
          return new TypeofExpression();
        case ElementType.UNARY_OPERATOR_EXPRESSION:
          return new UnaryOperatorExpression();
        case ElementType.UNCHECKED_EXPRESSION:
          return new UncheckedExpression();
        case ElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION:
          return new UnsafeCodeAddressOfExpression();
        case ElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION:
          return new UnsafeCodeFixedPointerDeclaration();
        case ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION:
          return new UnsafeCodePointerAccessExpression();
        case ElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION:
          return new UnsafeCodePointerIndirectionExpression();
        case ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION:
          return new UnsafeCodeSizeOfExpression();
        case ElementType.USING_ALIAS_DIRECTIVE:
          return new UsingAliasDirective();
        case ElementType.USING_STATEMENT:
          return new UsingStatement();
        // Token codes and any code with no case reach this point. A caller that uses the result
        // without a null check will throw a NullReferenceException.
        default:
          return null;
      }
    }
  }
}
