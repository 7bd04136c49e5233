/*
 * Declares the C# PSI as two parallel families: element interfaces built on IElement and tree node
 * interfaces built on ITreeNode, often in pairs such as IAdditiveExpression and
 * IAdditiveExpressionNode. Most add no members and serve only as types to test for or cast to. The
 * few members given expose child tokens and subtrees (parentheses, braces, parameter lists, type
 * usages), plus setters named for a child they set. Many base lists repeat interfaces another base
 * already brings in; C# merges these, so an implementing class satisfies each interface once. No
 * state is held and no call order is required.
 */
namespace JetBrains.MelbeTra.Psi
{
  // Interfaces of the syntax tree (I*Node), of its elements (I*) and the generated _I* bases that the
  // node classes implement; the members are the ones their callers use.

  public interface IAccessorDeclaration : IFunctionDeclaration, IDeclaration
  {
  }

  /// <summary>
  /// The binary operator kinds here (additive, multiplicative, shift, relational, equality,
  /// bitwise, conditional) all inherit only IBinaryExpression and IExpression. The operator kind is
  /// therefore known only from which of these types an element implements.
  /// </summary>
  public interface IAdditiveExpression : IBinaryExpression, IExpression
  {
  }

  /// <summary>
  /// Node twin of IAdditiveExpression; each binary operator kind pairs IBinaryExpressionNode with
  /// IExpressionNode the same way.
  /// </summary>
  public interface IAdditiveExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IArgumentListNode : _IArgumentListNode, ITreeNode
  {
  }

  public interface IArgumentNode : _IArgumentNode, ITreeNode
  {
  }

  /// <summary>
  /// Has no members. The attribute, constructor initializer, element access, invocation and object
  /// creation nodes in this file derive from it, so arguments must still be read through each
  /// node's own interface, such as ArgumentList.
  /// </summary>
  public interface IArgumentsOwnerNode : ITreeNode
  {
  }

  public interface IAssignmentExpressionNode : _IAssignmentExpressionNode, IExpressionNode
  {
  }

  public interface IAttributeNode : _IAttributeNode, IArgumentsOwnerNode
  {
  }

  /// <summary>
  /// The base, this, typeof, literal and sizeof expression elements add nothing to IExpression and
  /// have no node interface in this file.
  /// </summary>
  public interface IBaseExpression : IExpression
  {
  }

  public interface IBitwiseAndExpression : IBinaryExpression, IExpression
  {
  }

  public interface IBitwiseAndExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IBitwiseExclusiveOrExpression : IBinaryExpression, IExpression
  {
  }

  public interface IBitwiseExclusiveOrExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IBitwiseInclusiveOrExpression : IBinaryExpression, IExpression
  {
  }

  public interface IBitwiseInclusiveOrExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  /// <summary>
  /// A block is a statement node, so it can stand wherever an IStatementNode is expected, as a C#
  /// block may be an embedded statement.
  /// </summary>
  public interface IBlockNode : _IBlockNode, IStatementNode
  {
  }

  /// <summary>
  /// Break, continue and empty statements add nothing to IStatement; the interface itself is the
  /// only mark of the statement kind.
  /// </summary>
  public interface IBreakStatement : IStatement
  {
  }

  public interface ICatchClauseNode : _ICatchClauseNode, ITreeNode
  {
  }

  /// <summary>
  /// Class, interface and struct declaration nodes share CSharp.IClassLikeDeclarationNode and
  /// IMemberOwnerDeclarationNode. Braces and body are therefore reached the same way for each; only
  /// their base-list members differ.
  /// </summary>
  public interface IClassDeclarationNode : CSharp.IClassLikeDeclarationNode, _IClassDeclarationNode, IMemberOwnerDeclarationNode
  {
  }

  public interface IConditionalAndExpression : IBinaryExpression, IExpression
  {
  }

  public interface IConditionalAndExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IConditionalOrExpression : IBinaryExpression, IExpression
  {
  }

  public interface IConditionalOrExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  /// <summary>
  /// A constant declaration element is both a variable declaration and a type member declaration,
  /// as are the event and field declarations.
  /// </summary>
  public interface IConstantDeclaration : _IConstantDeclaration, IVariableDeclaration, ITypeMemberDeclaration
  {
  }

  /// <summary>
  /// Constant, event and field declaration nodes are IMultipleDeclarationMemberNode, since C# lets
  /// one such declaration name several members, as in "const int A = 1, B = 2;".
  /// </summary>
  public interface IConstantDeclarationNode : _IConstantDeclarationNode, IMultipleDeclarationMemberNode, ITypeMemberDeclarationNode, IModifiersOwnerDeclarationNode
  {
  }

  /// <summary>
  /// A constant member is no field: the compiled-code member lists (Reflection.MemberOwner) keep the two apart.
  /// </summary>
  public interface IConstantField : IConstant, IVariable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
  }

  /// <summary>
  /// Constructors, destructors, delegates, methods and operators are each IInvocable, so an
  /// InvocableSignature can be built from any of them.
  /// </summary>
  public interface IConstructor : IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
    /// <summary>
    /// The new modifier hides any inherited IsStatic of the same name, so a call through an
    /// IConstructor reference binds to this declaration and is not ambiguous between bases.
    /// </summary>
    new bool IsStatic { get; }
  }

  public interface IConstructorInitializerNode : _IConstructorInitializerNode, IArgumentsOwnerNode
  {
  }

  public interface IContinueStatement : IStatement
  {
  }

  public interface IConversionOperatorDeclaration : IOperatorDeclaration
  {
  }

  /// <summary>
  /// Extends both IExpression and _IExpression; _IObjectCreationExpression builds on it and adds
  /// ReferenceName.
  /// </summary>
  public interface ICreationExpression : IElement, IExpression, _IExpression
  {
  }

  /// <summary>
  /// A delegate is at once a type element, a member of its containing type and an invocable. Code
  /// over type elements, over type members and over invocables each accepts it.
  /// </summary>
  public interface IDelegate : ITypeElement, ITypeMember, IInvocable, IDeclaredElement, IModifiersOwner
  {
  }

  public interface IDelegateDeclarationNode : _IDelegateDeclarationNode, IDeclarationWithParametersNode, ITypeDeclarationNode
  {
  }

  public interface IDestructor : IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
  }

  public interface IDestructorDeclaration : IFunctionDeclaration, ITypeMemberDeclaration
  {
  }

  /// <summary>
  /// A test for ICommentNode matches doc comments too; testing this type first tells them apart.
  /// </summary>
  public interface IDocCommentNode : ICommentNode
  {
  }

  /// <summary>
  /// Adds one member to ITreeNode, Context, which yields another tree node; nothing here says when
  /// it may be null.
  /// </summary>
  public interface IDummyHolder : ITreeNode
  {
    ITreeNode Context { get; }
  }

  public interface IElementAccessExpressionNode : _IElementAccessExpressionNode, IArgumentsOwnerNode, IPrimaryExpressionNode
  {
  }

  public interface IEmptyStatement : IStatement
  {
  }

  /// <summary>
  /// An enum member is an IConstant and an ITypeMember but not an IVariable, unlike IConstantField
  /// and ILocalConstant, so a test for IVariable passes it by.
  /// </summary>
  public interface IEnumMember : IConstant, ITypeMember, IDeclaredElement, IModifiersOwner
  {
  }

  public interface IEnumMemberDeclarationNode : _IEnumMemberDeclarationNode, ITypeMemberDeclarationNode
  {
  }

  public interface IEqualityExpression : IBinaryExpression, IExpression
  {
  }

  public interface IEqualityExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IEventDeclaration : _IEventDeclaration, IVariableDeclaration, ITypeMemberDeclaration
  {
  }

  public interface IEventDeclarationNode : _IEventDeclarationNode, IMultipleDeclarationMemberNode, ITypeMemberDeclarationNode, IModifiersOwnerDeclarationNode
  {
    /// <summary>
    /// Among the multiple-declaration nodes here, only the event node declares a NameIdentifier of
    /// its own.
    /// </summary>
    IIdentifierNode NameIdentifier { get; }
  }

  public interface IExpressionInitializerNode : IVariableInitializerNode
  {
  }

  public interface IExpressionNode : ITreeNode, _IExpressionNode
  {
  }

  /// <summary>
  /// Fields and constant fields are both IVariable and ITypeMember; only IConstantField adds
  /// IConstant, which is how code tells the two apart.
  /// </summary>
  public interface IField : IVariable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
  }

  public interface IFieldDeclaration : _IFieldDeclaration, IVariableDeclaration, ITypeMemberDeclaration
  {
  }

  public interface IFieldDeclarationNode : _IFieldDeclarationNode, IMultipleDeclarationMemberNode, ITypeMemberDeclarationNode, IModifiersOwnerDeclarationNode
  {
  }

  public interface IForStatement : _IForStatement, IStatement
  {
  }

  public interface IForStatementNode : _IForStatementNode, IStatementNode
  {
  }

  public interface IForeachStatementNode : _IForeachStatementNode, IStatementNode
  {
  }

  /// <summary>
  /// Two catch kinds derive from ICatchClause here: this general one, the C# catch without an
  /// exception type, and _ISpecificCatchClause, the catch that names a type.
  /// </summary>
  public interface IGeneralCatchClause : ICatchClause
  {
  }

  public interface IGeneralCatchClauseNode : ICatchClauseNode
  {
  }

  public interface IGotoCaseStatementNode : _IGotoCaseStatementNode, IStatementNode
  {
  }

  public interface IIndexerDeclarationNode : _IIndexerDeclarationNode, IDeclarationWithParametersNode, IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode
  {
  }

  public interface IInterfaceDeclarationNode : CSharp.IClassLikeDeclarationNode, IMemberOwnerDeclarationNode
  {
    ITokenNode InterfaceKeyword { get; }
    /// <summary>
    /// Uses the same IExtendsListNode type as the struct node, which names its pair
    /// ImplementedInterfacesList and SetImplementedInterfacesList.
    /// </summary>
    IExtendsListNode ExtendedInterfaces { get; }
    IExtendsListNode SetExtendedInterfaces(IExtendsListNode param);
  }

  public interface IInvocationExpression : IArgumentsOwner, IExpression
  {
    IExpression InvokedExpression { get; }
  }

  /// <summary>
  /// Exposes the parentheses and argument list as separate members. IObjectCreationExpressionNode
  /// declares the same three with the same types, but no common interface holds them, so shared
  /// code must handle each type.
  /// </summary>
  public interface IInvocationExpressionNode : IArgumentsOwnerNode, IPrimaryExpressionNode
  {
    ITokenNode RPar { get; }
    ITokenNode LPar { get; }
    IArgumentListNode ArgumentList { get; }
  }

  public interface ILabel : IDeclaredElement
  {
  }

  public interface ILabelDeclaration : IDeclaration
  {
  }

  public interface ILabelReferenceElementNode : ITreeNode
  {
  }

  public interface ILiteralExpression : IExpression
  {
  }

  /// <summary>
  /// A local constant is both IVariable and IConstant but not an ITypeMember, which separates it
  /// from IConstantField.
  /// </summary>
  public interface ILocalConstant : IVariable, IConstant
  {
  }

  public interface ILocalVariable : IVariable
  {
  }

  /// <summary>
  /// Its base list repeats what ITypeDeclarationNode and _IMemberOwnerDeclarationNode already
  /// bring. The members added are the body and its brace tokens; SetBody takes any ITreeNode.
  /// </summary>
  public interface IMemberOwnerDeclarationNode : IDeclarationNode, IDocCommentBlockOwnerNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeDeclarationNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMemberOwnerDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _ITypeDeclarationNode, _ITypeMemberDeclarationNode
  {
    ITreeNode SetBody(ITreeNode param);
    ITokenNode RBrace { get; }
    ITokenNode LBrace { get; }
    ITreeNode Body { get; }
  }

  public interface IMetaInfoTargetDeclarationNode : IDeclarationNode, ITreeNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode
  {
  }

  /// <summary>
  /// As an IOverridableMember, a method can be given to OverridableMemberInstance to get its super
  /// members with substitutions; as an IInvocable, it yields an InvocableSignature.
  /// </summary>
  public interface IMethod : ITypeOwner, IOverridableMember, IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
    /// <summary>
    /// Hides any inherited IsStatic of the same name, as IConstructor does.
    /// </summary>
    new bool IsStatic { get; }
  }

  /// <summary>
  /// The parameter list is Params here but ParameterDeclarationsList on IOperatorDeclarationNode,
  /// both IFormalParameterListNode. Code handling both kinds must read each by its own name.
  /// </summary>
  public interface IMethodDeclarationNode : _IMethodDeclarationNode, IDeclarationWithParametersNode, IFunctionDeclarationNode, IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode
  {
    ITypeUsageNode TypeUsage { get; }
    IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param);
    ITokenNode RPar { get; }
    IFormalParameterListNode Params { get; }
    /// <summary>
    /// Read here and set through SetInterfaceQualification, the same pair IPropertyDeclarationNode
    /// declares.
    /// </summary>
    IOwnerQualificationNode InterfaceQualification { get; }
  }

  /// <summary>
  /// ModifiersList is its one member. The method, property, type and member-owner declaration nodes
  /// all reach it through this interface.
  /// </summary>
  public interface IModifiersOwnerDeclarationNode : IDeclarationNode, IMetaInfoTargetDeclarationNode, ITreeNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode
  {
    IModifiersListNode ModifiersList { get; }
  }

  public interface IMultiplicativeExpression : IBinaryExpression, IExpression
  {
  }

  public interface IMultiplicativeExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface INamespaceDeclarationNode : ITypeAndNamespaceHolderNode
  {
  }

  /// <summary>
  /// Also an ICreationExpressionNode; unlike the invocation node, it is not declared a primary
  /// expression node here.
  /// </summary>
  public interface IObjectCreationExpressionNode : ICreationExpressionNode, IArgumentsOwnerNode
  {
    ITokenNode RPar { get; }
    ITokenNode LPar { get; }
    IArgumentListNode ArgumentList { get; }
  }

  public interface IOperator : IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner
  {
  }

  /// <summary>
  /// Unlike the method node, it declares SetTypeUsage beside TypeUsage, so an operator's type usage
  /// node can be set through this interface, while the method node only reads its own.
  /// </summary>
  public interface IOperatorDeclarationNode : IDeclarationNode, IDeclarationWithParametersNode, IDocCommentBlockOwnerNode, IFunctionDeclarationNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _IOperatorDeclarationNode, _ITypeMemberDeclarationNode
  {
    ITypeUsageNode TypeUsage { get; }
    ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
    ITokenNode RPar { get; }
    IFormalParameterListNode ParameterDeclarationsList { get; }
  }

  /// <summary>
  /// A variable declaration node that is also an IMetaInfoTargetDeclarationNode, exposing its
  /// TypeUsage node.
  /// </summary>
  public interface IParameterDeclarationNode : IVariableDeclarationNode, IMetaInfoTargetDeclarationNode
  {
    ITypeUsageNode TypeUsage { get; }
  }

  /// <summary>
  /// Postfix operator nodes are primary expression nodes, while IUnaryOperatorExpressionNode is
  /// only a unary one. Both declare OperatorSign separately, so no shared type reaches it.
  /// </summary>
  public interface IPostfixOperatorExpressionNode : IPrimaryExpressionNode
  {
    ITokenNode OperatorSign { get; }
  }

  /// <summary>
  /// A primary expression node is also an IUnaryExpressionNode, as in the C# grammar where every
  /// primary expression is a unary expression, so code taking unary expression nodes accepts it.
  /// </summary>
  public interface IPrimaryExpressionNode : IExpressionNode, ITreeNode, IUnaryExpressionNode, _IExpressionNode
  {
  }

  public interface IPropertyAssignmentNode : ITreeNode
  {
  }

  /// <summary>
  /// Accessors are IAccessorDeclaration, which is an IFunctionDeclaration, so they can be handled
  /// as function declarations. The add methods take an anchor accessor to go before or after.
  /// </summary>
  public interface IPropertyDeclaration : IVariableDeclaration, ITypeMemberDeclaration
  {
    void SetType(IType type);
    void RemoveAccessorDeclaration(IAccessorDeclaration param);
    IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
    IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);
    IAccessorDeclaration[] AccessorDeclarations { get; }
  }

  /// <summary>
  /// Declares brace tokens but no parameter list member, unlike the indexer node, which is an
  /// IDeclarationWithParametersNode.
  /// </summary>
  public interface IPropertyDeclarationNode : IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode
  {
    ITypeUsageNode TypeUsage { get; }
    IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param);
    ITokenNode RBrace { get; }
    ITokenNode LBrace { get; }
    IOwnerQualificationNode InterfaceQualification { get; }
  }

  public interface IReferenceNameNode : ITreeNode
  {
    /// <summary>
    /// Replaces the type arguments after the name (C# 2.0); null removes them.
    /// </summary>
    ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param);
  }

  public interface IRelationalExpression : IBinaryExpression, IExpression
  {
  }

  public interface IRelationalExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface IShiftExpression : IBinaryExpression, IExpression
  {
  }

  public interface IShiftExpressionNode : IBinaryExpressionNode, IExpressionNode
  {
  }

  public interface ISignOperator : IOperator
  {
  }

  public interface ISignOperatorDeclaration : IOperatorDeclaration
  {
  }

  public interface IStatementNode : ITreeNode, _IStatementNode
  {
  }

  public interface IStructDeclarationNode : CSharp.IClassLikeDeclarationNode, IMemberOwnerDeclarationNode
  {
    ITokenNode StructKeyword { get; }
    IExtendsListNode SetImplementedInterfacesList(IExtendsListNode param);
    IExtendsListNode ImplementedInterfacesList { get; }
  }

  public interface ISwitchLabelStatementNode : IStatementNode
  {
  }

  public interface IThisExpression : IExpression
  {
  }

  public interface ITypeAndNamespaceHolderNode : ITreeNode, _ITypeAndNamespaceHolderNode
  {
  }

  public interface ITypeConstructorNode : ITreeNode
  {
  }

  /// <summary>
  /// Type declaration nodes own doc comment blocks through IDocCommentBlockOwnerNode and are
  /// themselves type member declaration nodes, since C# types may nest in other types.
  /// </summary>
  public interface ITypeDeclarationNode : IDeclarationNode, IDocCommentBlockOwnerNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _ITypeDeclarationNode, _ITypeMemberDeclarationNode
  {
  }

  public interface ITypeMember : IDeclaredElement, IModifiersOwner
  {
  }

  /// <summary>
  /// The qualified base CSharp.IClassMemberDeclaration is resolved through the enclosing
  /// namespaces. Attributes is the only member added.
  /// </summary>
  public interface ITypeMemberDeclaration : CSharp.IClassMemberDeclaration, IDeclaration, IElement, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, _IDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration, _ITypeMemberDeclaration
  {
    IAttribute[] Attributes { get; }
  }

  public interface ITypeMemberDeclarationNode : IDeclarationNode, IMetaInfoTargetDeclarationNode, ITreeNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _ITypeMemberDeclarationNode
  {
  }

  public interface ITypeofExpression : IExpression
  {
  }

  public interface IUnaryExpressionNode : IExpressionNode, ITreeNode, _IExpressionNode
  {
  }

  public interface IUnaryOperatorExpressionNode : IUnaryExpressionNode
  {
    ITokenNode OperatorSign { get; }
  }

  public interface IUnsafeCodeSizeOfExpression : IExpression
  {
  }

  /// <summary>
  /// The two using directive node kinds here cover C# aliases such as "using A = N.B;" and
  /// namespace imports such as "using N;"; both are IUsingDirectiveNode.
  /// </summary>
  public interface IUsingAliasDirectiveNode : IUsingDirectiveNode
  {
  }

  public interface IUsingDirective : IElement
  {
  }

  public interface IUsingNamespaceDirectiveNode : IUsingDirectiveNode
  {
  }

  public interface IVariableDeclarationNode : IDeclarationNode, ITreeNode, _IDeclarationNode, _IVariableDeclarationNode
  {
  }

  public interface IVariableInitializer : IElement
  {
  }

  /// <summary>
  /// Expression initializer nodes derive from this; it adds no members of its own.
  /// </summary>
  public interface IVariableInitializerNode : ITreeNode
  {
  }

  /// <summary>
  /// Most _I bases from here on only attach IElement or ITreeNode, or repeat a public interface's
  /// base list. Some public interfaces above derive from them, for example IExpressionNode from
  /// _IExpressionNode.
  /// </summary>
  public interface _IConstructorInitializer : IArgumentsOwner, IElement
  {
  }

  public interface _IDeclaration : IElement
  {
  }

  public interface _IDeclarationNode : ITreeNode
  {
  }

  public interface _IDelegateDeclaration : IDeclaration, IDeclarationWithParameters, IElement, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, ITypeDeclaration, ITypeMemberDeclaration, _IDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration, _ITypeDeclaration, _ITypeMemberDeclaration
  {
  }

  public interface _IExpression : IElement
  {
  }

  public interface _IExpressionNode : ITreeNode
  {
  }

  /// <summary>
  /// A file element is an ITypeAndNamespaceHolder, like _INamespaceDeclaration, so code over
  /// type-and-namespace holders accepts both files and namespace declarations.
  /// </summary>
  public interface _IFile : IElement, ITypeAndNamespaceHolder, _ITypeAndNamespaceHolder
  {
  }

  public interface _IInterfaceDeclaration : IDeclaration, IElement, IMemberOwnerDeclaration, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, ITypeDeclaration, ITypeMemberDeclaration, _IDeclaration, _IMemberOwnerDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration, _ITypeDeclaration, _ITypeMemberDeclaration
  {
  }

  public interface _ILabelReferenceElement : IElement
  {
  }

  public interface _IMemberOwnerDeclaration : IDeclaration, IElement, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, ITypeDeclaration, ITypeMemberDeclaration, _IDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration, _ITypeDeclaration, _ITypeMemberDeclaration
  {
  }

  /// <summary>
  /// Same base list as IMemberOwnerDeclarationNode, without the body and brace members.
  /// </summary>
  public interface _IMemberOwnerDeclarationNode : IDeclarationNode, IDocCommentBlockOwnerNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeDeclarationNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _ITypeDeclarationNode, _ITypeMemberDeclarationNode
  {
  }

  public interface _IMetaInfoTargetDeclaration : IDeclaration, _IDeclaration, IElement
  {
  }

  public interface _IMetaInfoTargetDeclarationNode : IDeclarationNode, ITreeNode, _IDeclarationNode
  {
  }

  public interface _IMethodDeclaration : IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration
  {
  }

  public interface _IMethodDeclarationNode : ITreeNode
  {
  }

  public interface _IModifiersListNode : ITreeNode
  {
  }

  public interface _IModifiersOwnerDeclaration : IMetaInfoTargetDeclaration, IModifiersOwner
  {
  }

  public interface _IModifiersOwnerDeclarationNode : IDeclarationNode, IMetaInfoTargetDeclarationNode, ITreeNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode
  {
  }

  public interface _INamespaceDeclaration : IDeclaration, ITypeAndNamespaceHolder
  {
  }

  public interface _IObjectCreationExpression : IArgumentsOwner, ICreationExpression
  {
    /// <summary>
    /// The name of the created type ("A.B" of "new A.B()"); null for a predefined type or when absent.
    /// </summary>
    IReferenceName ReferenceName { get; }
  }

  public interface _IOperatorDeclaration : IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration
  {
  }

  /// <summary>
  /// Carries the operator node's base list; IOperatorDeclarationNode lists it among its bases and
  /// adds the members.
  /// </summary>
  public interface _IOperatorDeclarationNode : IDeclarationNode, IDeclarationWithParametersNode, IDocCommentBlockOwnerNode, IFunctionDeclarationNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _ITypeMemberDeclarationNode
  {
  }

  public interface _IParameterDeclaration : IMetaInfoTargetDeclaration, IVariableDeclaration
  {
  }

  public interface _IPostfixOperatorExpression : IExpression
  {
  }

  public interface _IPropertyAssignment : IElement
  {
  }

  public interface _IReferenceExpression : IExpression
  {
  }

  /// <summary>
  /// Reference expression nodes count as primary expression nodes, and so as unary expression nodes
  /// too.
  /// </summary>
  public interface _IReferenceExpressionNode : IPrimaryExpressionNode
  {
  }

  public interface _IReferenceName : IElement
  {
  }

  public interface _ISpecificCatchClause : ICatchClause
  {
  }

  public interface _ISpecificCatchClauseNode : ICatchClauseNode
  {
  }

  public interface _IStatement : IElement
  {
  }

  public interface _IStatementNode : ITreeNode
  {
  }

  /// <summary>
  /// Element side of the struct declaration: a member owner declaration and a type member
  /// declaration.
  /// </summary>
  public interface _IStructDeclaration : IMemberOwnerDeclaration, ITypeMemberDeclaration
  {
  }

  /// <summary>
  /// A switch label is modelled as a statement on both sides; ISwitchLabelStatementNode is an
  /// IStatementNode.
  /// </summary>
  public interface _ISwitchLabelStatement : IStatement
  {
  }

  public interface _ITypeAndNamespaceHolder : IElement
  {
  }

  public interface _ITypeAndNamespaceHolderNode : ITreeNode
  {
  }

  public interface _ITypeDeclaration : IDeclaration, IElement, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, ITypeMemberDeclaration, _IDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration, _ITypeMemberDeclaration
  {
  }

  public interface _ITypeDeclarationNode : IDeclarationNode, IDocCommentBlockOwnerNode, IMetaInfoTargetDeclarationNode, IModifiersOwnerDeclarationNode, ITreeNode, ITypeMemberDeclarationNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode, _IModifiersOwnerDeclarationNode, _ITypeMemberDeclarationNode
  {
  }

  public interface _ITypeMemberDeclaration : IDeclaration, IElement, IMetaInfoTargetDeclaration, IModifiersOwner, IModifiersOwnerDeclaration, _IDeclaration, _IMetaInfoTargetDeclaration, _IModifiersOwnerDeclaration
  {
  }

  public interface _ITypeMemberDeclarationNode : IDeclarationNode, IMetaInfoTargetDeclarationNode, ITreeNode, _IDeclarationNode, _IMetaInfoTargetDeclarationNode
  {
  }

  public interface _IUnaryOperatorExpression : IExpression
  {
  }

  public interface _IUsingAliasDirective : IElement, IUsingDirective
  {
  }

  public interface _IVariableDeclaration : IDeclaration, IElement, _IDeclaration
  {
  }

  public interface _IVariableDeclarationNode : IDeclarationNode, ITreeNode, _IDeclarationNode
  {
  }
}
