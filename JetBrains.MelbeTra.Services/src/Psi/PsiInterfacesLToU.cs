/*
 * Declares the contracts of a code model for C# source in two views that meet through
 * ITreeNode.ToElement. Interfaces ending in Node describe the syntax tree with its raw tokens,
 * such as keywords, parentheses and commas, while the matching interfaces without that suffix
 * describe the element view with typed children. Where editing is offered, it follows a recurring
 * shape: a getter beside a Set method that takes and returns the same type, and, for lists, an
 * Add...Before and Add...After pair that places an item relative to an anchor item, plus a Remove.
 * Several node interfaces re-declare inherited token properties with new, so that through them
 * those properties are typed as ITokenNode. Declared elements, semantic types, references and
 * search domains sit beside both views and tie names in the tree to what they resolve to.
 */
namespace JetBrains.MelbeTra.Psi {

    using JetBrains.MelbeTra.Psi.Resolve;
    using JetBrains.MelbeTra.Util;

    /// <summary>
    /// A C# literal such as 42, "text" or true is a single lexical token, and Literal returns that
    /// token.
    /// </summary>
    public interface ILiteralExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        new ITokenNode Literal { get; }
    }
    /// <summary>
    /// Element view of one const local, such as b in `const int a = 1, b = 2;`: ValueExpression is
    /// the expression after the equals sign and ScalarTypeName is the name of the declared type.
    /// </summary>
    public interface ILocalConstantDeclaration : IVariableDeclaration {
        IExpression ValueExpression { get; }
        IReferenceName ScalarTypeName { get; }
        
        IReferenceName SetScalarTypeName(IReferenceName param);
        IExpression SetValueExpression(IExpression param);
    }
    /// <summary>
    /// Syntax view of the same declarator. As an IMultipleDeclarationMemberNode it reaches the
    /// whole statement through MultipleDeclaration, even though in C# the type int is written only
    /// once for all declarators.
    /// </summary>
    public interface ILocalConstantDeclarationNode : IMultipleDeclarationMemberNode {
        new ITokenNode AssignmentSign { get; }
        new ITypeUsageNode TypeUsage { get; }
    }
    public interface ILocalScope {
        IVariable[] LocalVariables { get; }
    }
    /// <summary>
    /// Initial is typed IVariableInitializer, not IExpression. In C# a local can be initialised by
    /// an array initializer, as in `int[] a = { 1, 2 };`, and that initializer is not an
    /// expression.
    /// </summary>
    public interface ILocalVariableDeclaration : IVariableDeclaration {
        IVariableInitializer Initial { get; }
        IReferenceName ScalarTypeName { get; }
        
        IVariableInitializer SetInitial(IVariableInitializer param);
        IReferenceName SetScalarTypeName(IReferenceName param);
    }
    /// <summary>
    /// Unlike the constant declarator node, this node also exposes the declared name as
    /// NameIdentifier. For `int x = 0, y;`, x and y are each one such node.
    /// </summary>
    public interface ILocalVariableDeclarationNode : IMultipleDeclarationMemberNode {
        new ITokenNode AssignmentSign { get; }
        IIdentifierNode NameIdentifier { get; }
        new ITypeUsageNode TypeUsage { get; }
    }
    /// <summary>
    /// For `lock (obj) stmt`, Monitor is obj and Body is stmt. In C# the body may be a block or a
    /// single statement.
    /// </summary>
    public interface ILockStatement : IStatement {
        IStatement Body { get; }
        IExpression Monitor { get; }
        
        IStatement SetBody(IStatement param);
        IExpression SetMonitor(IExpression param);
    }
    /// <summary>
    /// LPar and RPar are the parentheses around the monitor expression.
    /// </summary>
    public interface ILockStatementNode : IStatementNode {
        new ITokenNode LPar { get; }
        new ITokenNode LockKeyword { get; }
        new ITokenNode RPar { get; }
    }
    /// <summary>
    /// A type declaration that holds members. Members are added relative to an anchor member or
    /// removed one at a time. Runs of declarations can also be handled as one
    /// ITopLevelDeclarationsRange, taken whole, by a TextRange, or by first and last member, and
    /// then removed or inserted before or after an anchor member.
    /// </summary>
    public interface IMemberOwnerDeclaration : _IMemberOwnerDeclaration, ITypeDeclaration {
        ITypeDeclaration[] NestedTypeDeclarations { get; }
        ITypeMemberDeclaration[] MemberDeclarations { get; }
        
        ITypeMemberDeclaration AddTypeMemberDeclaration(ITypeMemberDeclaration param);
        ITypeMemberDeclaration AddTypeMemberDeclarationAfter(ITypeMemberDeclaration param, ITypeMemberDeclaration anchor);
        ITypeMemberDeclaration AddTypeMemberDeclarationBefore(ITypeMemberDeclaration param, ITypeMemberDeclaration anchor);
        void RemoveTypeMemberDeclaration(ITypeMemberDeclaration param);
        
        ITopLevelDeclarationsRange GetAllDeclarationsRange();
        ITopLevelDeclarationsRange GetDeclarationsRange(TextRange range);
        ITopLevelDeclarationsRange GetDeclarationsRange(ITypeMemberDeclaration first, ITypeMemberDeclaration last);
        void RemoveDeclarationsRange(ITopLevelDeclarationsRange range);
        ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, ITypeMemberDeclaration anchor);
        ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, ITypeMemberDeclaration anchor);
    }
    /// <summary>
    /// HasAttributes tells whether the declaration carries attribute sections such as
    /// [Serializable].
    /// </summary>
    public interface IMetaInfoTargetDeclaration : _IMetaInfoTargetDeclaration, IDeclaration {
        bool HasAttributes { get; }
    }
    /// <summary>
    /// SetReturnType takes an IType, a semantic type, rather than a syntax node.
    /// IOperatorDeclaration offers the same method.
    /// </summary>
    public interface IMethodDeclaration : _IMethodDeclaration, IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration {
        void SetReturnType(IType type);
        /// <summary>
        /// The "where T : ..." clauses of a generic method (C# 2.0).
        /// </summary>
        ITypeParameterConstraintsClause[] TypeParameterConstraintsClauses { get; }
        void RemoveTypeParameterConstraintsClause(ITypeParameterConstraintsClause clause);
    }
    /// <summary>
    /// "where T : class, IComparable, new()".
    /// </summary>
    public interface ITypeParameterConstraintsClause : IElement {
    }
    /// <summary>
    /// The type of something callable, seen as a signature. ReturnType is one IType, while
    /// ParameterTypes and ParameterKinds are given as two separate arrays.
    /// </summary>
    public interface IMethodType : IType {
        IType ReturnType { get; }
        IType[] ParameterTypes { get; }
        ParameterKind[] ParameterKinds { get; }
    }
    /// <summary>
    /// The modifiers of a declaration, held as tokens: `public static readonly` gives three entries
    /// in Modifiers. HasModifier tests by a token type code passed as a short, while AddModifier
    /// and RemoveModifier work with token nodes.
    /// </summary>
    public interface IModifiersListNode : _IModifiersListNode, ITreeNode {
        ITokenNode[] Modifiers { get; }
        bool HasModifier(short tType);
        
        void AddModifier(ITokenNode modifierNode);
        void RemoveModifier(ITokenNode modifierNode);
    }
    /// <summary>
    /// Read side of a declaration's modifiers. IModifiersOwnerDeclaration supplies the write side.
    /// </summary>
    public interface IModifiersOwner {
        AccessRights GetAccessRights();
        
        bool IsAbstract { get; }
        bool IsSealed { get; }
        bool IsVirtual { get; }
        bool IsOverride { get; }
        bool IsStatic { get; }
        bool IsReadonly { get; }
        bool IsExtern { get; }
        bool IsUnsafe { get; }
        bool IsVolatile { get; }
        /// <summary>
        /// IsOverridable has no matching Set method in IModifiersOwnerDeclaration, unlike each
        /// other flag here, so through these interfaces it can only be read.
        /// </summary>
        bool IsOverridable { get; }
    }
    /// <summary>
    /// Each SetX(bool) here pairs with an IsX getter in IModifiersOwner, and SetAccessRights pairs
    /// with GetAccessRights.
    /// </summary>
    public interface IModifiersOwnerDeclaration : _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, IModifiersOwner {
        void SetAccessRights(AccessRights rights);
        
        void SetAbstract(bool value);
        void SetSealed(bool value);
        void SetVirtual(bool value);
        void SetOverride(bool value);
        void SetStatic(bool value);
        void SetReadonly(bool value);
        void SetExtern(bool value);
        void SetUnsafe(bool value);
        void SetVolatile(bool value);
    }
    
    /// <summary>
    /// A const field statement such as `public const int A = 1, B = 2;`. Attributes, modifiers, the
    /// const keyword and the type are written once for the whole statement, and each declarator
    /// sits in Declarators. In well-formed C# the Comma array holds one separator fewer than there
    /// are declarators, here one for two.
    /// </summary>
    public interface IMultipleConstantDeclarationNode : IMultipleDeclarationNode {
        IAttributeSectionListNode Attributes { get; }
        ITokenNode[] Comma { get; }
        ITokenNode ConstKeyword { get; }
        IModifiersListNode ModifiersList { get; }
        ITokenNode Semicolon { get; }
        ITypeUsageNode TypeUsage { get; }

        IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param);
        IModifiersListNode SetModifiersList(IModifiersListNode param);
        ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
    }
    /// <summary>
    /// MultipleDeclaration is the link from a declarator back to the statement whose Declarators
    /// array lists it, so navigation between the two runs both ways.
    /// </summary>
    public interface IMultipleDeclarationMemberNode : IVariableDeclarationNode {
        IMultipleDeclarationNode MultipleDeclaration { get; } 
    }

    public interface IMultipleDeclarationNode : ITreeNode {
        IMultipleDeclarationMemberNode[] Declarators { get; }
        
        /// <summary>
        /// A declarator is placed before or after an anchor declarator of the same statement.
        /// </summary>
        IMultipleDeclarationMemberNode AddDeclaratorBefore(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor);
        IMultipleDeclarationMemberNode AddDeclaratorAfter(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor);
        void RemoveDeclarator(IMultipleDeclarationMemberNode param);
    }
    /// <summary>
    /// An event field statement such as `public event EventHandler A, B;`. Its type is an
    /// IDeclaredTypeUsageNode rather than the ITypeUsageNode of the field and constant statements,
    /// and its separators are named Commas, not Comma.
    /// </summary>
    public interface IMultipleEventDeclarationNode : IMultipleDeclarationNode {
        IAttributeSectionListNode Attributes { get; }
        ITokenNode[] Commas { get; }
        IDeclaredTypeUsageNode DeclaredTypeUsage { get; }
        ITokenNode EventKeyword { get; }
        IModifiersListNode ModifiersList { get; }
        ITokenNode Semicolon { get; }
        
        IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param);
        IDeclaredTypeUsageNode SetDeclaredTypeUsage(IDeclaredTypeUsageNode param);
        IModifiersListNode SetModifiersList(IModifiersListNode param);
    }
    /// <summary>
    /// A field statement such as `private int a, b = 2;`. It has the same shape as the const field
    /// statement, minus the const keyword.
    /// </summary>
    public interface IMultipleFieldDeclarationNode : IMultipleDeclarationNode {
        IAttributeSectionListNode Attributes { get; }
        ITokenNode[] Comma { get; }
        IModifiersListNode ModifiersList { get; }
        ITokenNode Semicolon { get; }
        ITypeUsageNode TypeUsage { get; }
        
        IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param);
        IModifiersListNode SetModifiersList(IModifiersListNode param);
        ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
    }
    /// <summary>
    /// A local constant statement such as `const int a = 1, b = 2;` inside a body. Unlike the
    /// member forms, it has no attributes, modifiers or Semicolon property here.
    /// </summary>
    public interface IMultipleLocalConstantDeclarationNode : IMultipleDeclarationNode {
        ITokenNode[] Comma { get; }
        ITokenNode ConstKeyword { get; }
        ITypeUsageNode TypeUsage { get; }
        
        ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
    }
    /// <summary>
    /// A local variable statement such as `int a, b = 2;`. Only the separating commas and the
    /// shared type usage are exposed.
    /// </summary>
    public interface IMultipleLocalVariableDeclarationNode : IMultipleDeclarationNode {
        ITokenNode[] Comma { get; }
        ITypeUsageNode TypeUsage { get; }
        
        ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
    }
    /// <summary>
    /// A namespace as a declared element. GetNestedElements takes the IDeclarationsCache to look
    /// them up in, so its answer comes from that cache rather than from a syntax tree.
    /// HasNonSourceMembers is a single flag about members not coming from source.
    /// </summary>
    public interface INamespace : IDeclaredElement {
        string QualifiedName { get; }
        bool HasNonSourceMembers { get; }
        IDeclaredElementInfo[] GetNestedElements(Psi.Caches.IDeclarationsCache cache);
    }
    /// <summary>
    /// The braces of a namespace body, its using list as ImportsList, and the nested namespace
    /// declarations, which can be placed relative to an anchor or removed.
    /// </summary>
    public interface INamespaceBodyNode : ITreeNode {
        IUsingListNode ImportsList { get; }
        ITokenNode LBrace { get; }
        INamespaceDeclarationNode[] NamespaceDeclarationNodes { get; }
        ITokenNode RBrace { get; }
        INamespaceDeclarationNode NamespaceDeclaration { get; }
        
        IUsingListNode SetImportsList(IUsingListNode param);
        INamespaceDeclarationNode AddNamespaceDeclarationNodeBefore(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor);
        INamespaceDeclarationNode AddNamespaceDeclarationNodeAfter(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor);
        void RemoveNamespaceDeclarationNode(INamespaceDeclarationNode param);
    }
    /// <summary>
    /// A namespace declaration holds types and namespaces through ITypeAndNamespaceHolder.
    /// SetQualifiedName takes the name as one string, and ContainingNamespace steps outward to the
    /// enclosing namespace declaration.
    /// </summary>
    public interface INamespaceDeclaration : _INamespaceDeclaration, ITypeAndNamespaceHolder {
        string QualifiedName { get; }
        INamespaceDeclaration ContainingNamespace { get; }
        
        void SetQualifiedName(string name);
        /// <summary>
        /// ReplaceBy puts another namespace declaration in this one's place and returns an
        /// INamespaceDeclaration, so a caller can go on from the returned value.
        /// </summary>
        INamespaceDeclaration ReplaceBy(INamespaceDeclaration declaration);
    }
    /// <summary>
    /// For `new List&lt;int&gt;(4)`, TypeReference refers to the type as written and
    /// ConstructorReference to the constructor that the call binds to. The arguments come through
    /// IArgumentsOwner.
    /// </summary>
    public interface IObjectCreationExpression : _IObjectCreationExpression, IArgumentsOwner, ICreationExpression {
        IReference ConstructorReference { get; }
        IReference TypeReference { get; }
        /// <summary>
        /// The name the created type is written as; null for a predefined type.
        /// </summary>
        IReferenceName TypeName { get; }
    }
    /// <summary>
    /// Operators such as `public static Foo operator +(Foo a, Foo b)` share the parameter and
    /// function contracts of methods, but have no constraints clauses here.
    /// </summary>
    public interface IOperatorDeclaration : _IOperatorDeclaration, IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration {
        void SetReturnType(IType type);
    }
    /// <summary>
    /// A member that can take part in overriding or interface implementation. In C#, an explicit
    /// implementation such as `void IDisposable.Dispose()` names its interface, and
    /// QualifyingInterfaceType is typed for such a declared interface type.
    /// GetImmediateSuperMembers and GetRootSuperMembers both return arrays, and each takes a
    /// searchQuasi flag.
    /// </summary>
    public interface IOverridableMember : ITypeMember, IDeclaredElement, IModifiersOwner {
        IDeclaredType QualifyingInterfaceType { get; }
        IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi);
        IOverridableMember[] GetRootSuperMembers(bool searchQuasi);
        bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi);
    }
    /// <summary>
    /// The qualifier before a dot, such as System in `System.String`. Qualifier is the reference
    /// name node in front of Dot.
    /// </summary>
    public interface IOwnerQualificationNode : ITreeNode {
        ITokenNode Dot { get; }
        IReferenceNameNode Qualifier { get; }
        
        IReferenceNameNode SetQualifier(IReferenceNameNode param);
    }
    /// <summary>
    /// In C#, `params int[] values` declares a parameter array, which IsParameterArray reports.
    /// ContainingInvocable is the invocable member that declares the parameter.
    /// </summary>
    public interface IParameter : IVariable {
        ParameterKind Kind { get; }
        bool IsParameterArray { get; }
        IInvocable ContainingInvocable { get; }
    }
    /// <summary>
    /// ReplaceBy swaps this parameter declaration for another one and returns an
    /// IParameterDeclaration.
    /// </summary>
    public interface IParameterDeclaration : CSharp.IRegularParameterDeclaration, _IParameterDeclaration, IMetaInfoTargetDeclaration, IVariableDeclaration {
        IParameterDeclaration ReplaceBy(IParameterDeclaration declaration);
    }
    /// <summary>
    /// In `(a + b) * c`, the parentheses form their own element, and Expression is `a + b` inside
    /// them.
    /// </summary>
    public interface IParenthesizedExpression : IExpression {
        IExpression Expression { get; }
        
        IExpression SetExpression(IExpression param);
    }
    public interface IParenthesizedExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        new ITokenNode LPar { get; }
        new ITokenNode RPar { get; }
    }
    /// <summary>
    /// For the C# pointer type `int*`, ElementType is int.
    /// </summary>
    public interface IPointerType : IType {
        IType ElementType { get; }
    }
    /// <summary>
    /// For `i++` or `i--`, Operand is i and PostfixOperatorType tells which of the two operators is
    /// used.
    /// </summary>
    public interface IPostfixOperatorExpression : _IPostfixOperatorExpression, IExpression {
        IExpression Operand { get; }
        PostfixOperatorType PostfixOperatorType { get; }
    }
    /// <summary>
    /// A type written as a keyword such as int or string. ContainingCreationExpression links the
    /// node to an object creation expression node it may sit in, as in `new int()`.
    /// </summary>
    public interface IPredefinedTypeReferenceNode : ITreeNode {
        ITokenNode TypeKeyword { get; }
        IObjectCreationExpressionNode ContainingCreationExpression { get; }
    }
    /// <summary>
    /// Kind tells which preprocessor directive the node is, for example #region or #if.
    /// </summary>
    public interface IPreprocessorDirectiveNode : ITreeNode {
        PreprocessorDirectiveKind Kind { get; }
    }
    /// <summary>
    /// A property is both an overridable member and a variable. Getter and Setter are its get and
    /// set accessors.
    /// </summary>
    public interface IProperty : IOverridableMember, IVariable {
        IAccessor Getter { get; }
        IAccessor Setter { get; }
    }
    /// <summary>
    /// A named argument in an attribute, such as `AllowMultiple = true` in
    /// `[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]`. Reference refers to the
    /// name on the left, and ContainingAttribute is the attribute it belongs to.
    /// </summary>
    public interface IPropertyAssignment : _IPropertyAssignment, IElement {
        IReference Reference { get; }
        IAttribute ContainingAttribute { get; }
    }
    /// <summary>
    /// In C#, an array type's rank is one more than its comma count: `[]` has no commas and rank 1,
    /// and `[,]` has one comma and rank 2.
    /// </summary>
    public interface IRankSpecifierNode : ITypeConstructorNode {
        ITokenNode[] Commas { get; }
        ITokenNode LBracket { get; }
        ITokenNode RBracket { get; }
    }
    /// <summary>
    /// Offers a walk over elements a hook before and after each element's interior, a yes/no answer
    /// on whether to enter that interior, and a flag it can read to stop early.
    /// </summary>
    public interface IRecursiveElementProcessor {
        bool InteriorShouldBeProcessed(IElement element);
        
        bool ProcessingIsFinished { get; }
        void ProcessBeforeInterior(IElement element);
        void ProcessAfterInterior(IElement element);
    }

    /// <summary>
    /// A name in source that can be resolved. GetElement returns the element holding the name, and
    /// GetRange the text range it covers. Resolve returns the declared element it points to, while
    /// CheckResolveResult reports a ResolveErrorType. BindTo takes a target declared element and
    /// returns an IReference. GetName returns one name, and GetAllNames covers the case that
    /// HasMultipleNames reports.
    /// </summary>
    public interface IReference : JetBrains.MelbeTra.Util.IUserDataHolder {
        IElement GetElement();
        string GetName();
        
        ReferenceType ReferenceType { get; }
        bool HasMultipleNames { get; }
        string[] GetAllNames();
        ISymbolTable GetReferenceSymbolTable(bool useReferenceName);
        IDeclaredElement Resolve();
        TextRange GetRange();
        ResolveErrorType CheckResolveResult();
        IReference BindTo(IDeclaredElement element);
        IAccessContext GetAccessContext();
        bool IsValid();
    }
    /// <summary>
    /// In `a.b`, QualifierExpression is a and Reference is the reference for b.
    /// </summary>
    public interface IReferenceExpression : _IReferenceExpression, IExpression {
        IReference Reference { get; }
        IExpression QualifierExpression { get; }
    }
    /// <summary>
    /// The syntax side of `a.b`: Dot is the dot token and NameIdentifier is the identifier b.
    /// </summary>
    public interface IReferenceExpressionNode : _IReferenceExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        ITokenNode Dot { get; }
        IIdentifierNode NameIdentifier { get; }
        /// <summary>
        /// The type arguments after the name (C# 2.0); null when it has none.
        /// </summary>
        ITypeArgumentListNode TypeArgumentList { get; }
    }
    /// <summary>
    /// For `System.Text.Encoding`, ShortName is Encoding and Qualifier is the reference name for
    /// System.Text. ReplaceBy puts another name in this one's place and returns an IReferenceName.
    /// </summary>
    public interface IReferenceName : _IReferenceName, IElement {
        IReferenceName Qualifier { get; }
        IObjectCreationExpression ContainingCreationExpression { get; }
        IReference Reference { get; }
        string ShortName { get; }
        string QualifiedName { get; }
        IReferenceName ReplaceBy(IReferenceName name);
    }
    /// <summary>
    /// For `return x;`, Value is x. In C#, a plain `return;` has no expression.
    /// </summary>
    public interface IReturnStatement : IStatement {
        IExpression Value { get; }
        
        IExpression SetValue(IExpression param);
    }
    public interface IReturnStatementNode : IStatementNode {
        new ITokenNode ReturnKeyword { get; }
        new ITokenNode Semicolon { get; }
    }
    /// <summary>
    /// A set of places to look in. It tests membership for both tree elements and declared
    /// elements, and tests overlap with a project model element. Intersect and Union return
    /// ISearchDomain, so their results can be combined further. ToFiniteSearchDomain converts the
    /// set to IFiniteSearchDomain, and EstimateSize returns an int estimate of its size.
    /// </summary>
    public interface ISearchDomain {
        bool ContainsElement(IElement element);
        bool ContainsElement(IDeclaredElement element);
        bool IntersectsWith(JetBrains.MelbeTra.ProjectModel.IProjectModelElement projectItem);
        JetBrains.MelbeTra.ProjectModel.IProjectModelElement GetRootProjectElement();
        void Accept(SearchDomainVisitor domainVisitor);
        ISearchDomain Intersect(ISearchDomain otherDomain);
        ISearchDomain Union(ISearchDomain otherDomain);
        IFiniteSearchDomain ToFiniteSearchDomain();
        
        bool IsComplete();
        int EstimateSize();
    }
    /// <summary>
    /// An operator declaration written with a sign, such as `operator +`. It exposes the return
    /// type usage, the formal parameter list, and two tokens named OperatorSign and OperationSign.
    /// </summary>
    public interface ISignOperatorDeclarationNode : IOperatorDeclarationNode {
        ITypeUsageNode TypeUsage { get; }
        IFormalParameterListNode ParameterDeclarationsList { get; }
        new ITokenNode OperatorSign { get; }
        ITokenNode OperationSign { get; }
    }
    /// <summary>
    /// For `catch (IOException e)`, ExceptionDeclaration is the `IOException e` part. SetCaughtType
    /// changes the caught type from a semantic IType.
    /// </summary>
    public interface ISpecificCatchClause : _ISpecificCatchClause, ICatchClause {
        ICatchVariableDeclaration SetExceptionDeclaration(ICatchVariableDeclaration param);
        ICatchVariableDeclaration ExceptionDeclaration { get; }
        void SetCaughtType(IType type);
    }
    /// <summary>
    /// ExceptionTypeUsage is the caught type as it is written in the catch clause.
    /// </summary>
    public interface ISpecificCatchClauseNode : _ISpecificCatchClauseNode, ICatchClauseNode {
        IDeclaredTypeUsageNode ExceptionTypeUsage { get; }
    }
    /// <summary>
    /// A #region directive. EndRegion links it to its matching #endregion, and Name is the region's
    /// name.
    /// </summary>
    public interface IStartRegionPreprocessorNode : IPreprocessorDirectiveNode {
        IEndRegionPreprocessorNode EndRegion { get; }
        string Name { get; }
    }
    /// <summary>
    /// ReplaceBy puts another statement in this one's place and returns an IStatement.
    /// GetContainingStatement returns the statement around this one.
    /// </summary>
    public interface IStatement : _IStatement, IElement {
        IStatement ReplaceBy(IStatement stmt);
        IStatement GetContainingStatement();
    }
    /// <summary>
    /// A run of statements, returned as one array.
    /// </summary>
    public interface IStatementsRange {
        IStatement[] Statements { get; }
    }
    /// <summary>
    /// A struct as a type element. Its constants and fields are returned as two separate arrays, of
    /// IConstantField and of IField.
    /// </summary>
    public interface IStruct : ITypeElement, ITypeMember, IModifiersOwner {
        IConstantField[] Constants { get; }
        IField[] Fields { get; }
    }
    /// <summary>
    /// A struct declaration. Methods, indexers and constructors are placed relative to an anchor of
    /// the same kind, and implemented interfaces are given as IInterface elements, not as syntax.
    /// </summary>
    public interface IStructDeclaration : CSharp.IClassLikeDeclaration, _IStructDeclaration, IMemberOwnerDeclaration, ITypeMemberDeclaration {
        void RemovePropertyDeclaration(IPropertyDeclaration param);
        void RemoveMethodDeclaration(IMethodDeclaration param);
        void RemoveConstantDeclaration(IConstantDeclaration param);
        IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
        IIndexerDeclaration AddIndexerDeclarationBefore(IIndexerDeclaration param, IIndexerDeclaration anchor);
        IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IConstructorDeclaration[] ConstructorDeclarations { get; }
        void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor);
        void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor);
        void RemoveSuperInterface(IInterface @interface);        
    }
    /// <summary>
    /// For `case 3:`, ValueExpression is 3 and LabelValue is its ConstantValue. For `default:`,
    /// IsDefault is the flag to check.
    /// </summary>
    public interface ISwitchLabelStatement : _ISwitchLabelStatement, IStatement {
        IExpression ValueExpression { get; }
        bool IsDefault { get; }
        ConstantValue LabelValue { get; }
    }
    
    /// <summary>
    /// For `switch (x) { ... }`, Condition is x and Block is the braced body.
    /// </summary>
    public interface ISwitchStatement : IStatement {
        IBlock Block { get; }
        IExpression Condition { get; }
        
        IBlock SetBlock(IBlock param);
        IExpression SetCondition(IExpression param);
    }
    public interface ISwitchStatementNode : IStatementNode {
        new ITokenNode LPar { get; }
        new ITokenNode RPar { get; }
        new ITokenNode SwitchKeyword { get; }
    }
    public interface IThisExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode { 
        new ITokenNode This { get; }
    }
    /// <summary>
    /// For `throw e;`, Exception is e. In C#, a bare `throw;` inside a catch block has no
    /// expression.
    /// </summary>
    public interface IThrowStatement : IStatement {
        IExpression Exception { get; }

        IExpression SetException(IExpression param);
    }
    public interface IThrowStatementNode : IStatementNode {
        new ITokenNode Semicolon { get; }
        new ITokenNode ThrowKeyword { get; }
    }
    /// <summary>
    /// A leaf of the syntax tree. GetNextToken and GetPrevToken step from token to token, and
    /// GetTokenType returns the token's lexical kind.
    /// </summary>
    public interface ITokenNode : ITreeNode {
        Lexing.TokenNodeType GetTokenType();
        ITokenNode GetNextToken();
        ITokenNode GetPrevToken();
        /// <summary>
        /// The nearest element of the type that holds the token.
        /// </summary>
        IElement GetContainingElement(System.Type t, bool returnThis);
    }
    /// <summary>
    /// A list of declarations held as one value. GetDeclarationsRange produces it, and
    /// RemoveDeclarationsRange and AddDeclarationsRangeBefore/After consume it.
    /// </summary>
    public interface ITopLevelDeclarationsRange {
        IDeclaration[] Declarations { get; }
    }
    /// <summary>
    /// The base of every syntax node. GetStartOffset plus GetLength gives the end offset: a node
    /// starting at 10 with length 5 covers offsets 10 up to 15. Parent, FirstChild, LastChild,
    /// NextSibling and PrevSibling link the tree for navigation.
    /// </summary>
    public interface ITreeNode {
        PsiManager GetManager();
        int GetStartOffset();
        int GetLength();
        TextRange GetRange();
        /// <summary>
        /// The range of the node in its tree's text, as the newer generation names GetRange.
        /// </summary>
        TextRange GetTreeTextRange();
        int GetTreeStartOffset();
        /// <summary>
        /// This overload takes the StringBuilder to write into and returns a StringBuilder, so the
        /// text of several nodes can be gathered into one builder.
        /// </summary>
        System.Text.StringBuilder GetText(System.Text.StringBuilder to);
        string GetText();
        bool TextContains(string pattern);
        /// <summary>
        /// These lookups find nodes, tokens and references by an offset or a TextRange within this
        /// node's text.
        /// </summary>
        ITreeNode FindNodeAt(TextRange textRange);
        ITreeNode[] FindNodesAt(int offset);
        ITokenNode FindTokenBefore(int offset);
        ITokenNode FindTokenAt(int offset);	
        int GetNavigationOffset();
        IReference FindReferenceAt(int offset);
        IReference[] FindReferencesAt(TextRange textRange);
        IReference FindReferenceAt(TextRange textRange);
        ITreeNode Parent { get; }
        ITreeNode FirstChild { get; }
        ITreeNode LastChild { get; }
        ITreeNode NextSibling { get; }
        ITreeNode PrevSibling { get; }
        ITreeNode FindNextNode(TreeNodePredicate predicate);
        ITreeNode FindPrevNode(TreeNodePredicate predicate);
        bool Contains(ITreeNode other);
        /// <summary>
        /// The language of the node's kind.
        /// </summary>
        JetBrains.MelbeTra.ProjectModel.LanguageType Language { get; }
        /// <summary>
        /// ToElement goes from the syntax view to the element view of the same code.
        /// </summary>
        IElement ToElement();
        void Accept(TreeNodeVisitor visitor);
        bool IsValid();
        void SetResolveContextForDummyContainer(ITreeNode context);
    }
    /// <summary>
    /// For `try { } catch { } finally { }`, Try is the try block, Catches holds the catch clauses,
    /// and FinallyBlock is the finally block. Catch clauses are placed relative to an anchor
    /// clause.
    /// </summary>
    public interface ITryStatement : IStatement {
        ICatchClause[] Catches { get; }
        IBlock FinallyBlock { get; }
        IBlock Try { get; }
        
        IBlock SetFinallyBlock(IBlock param);
        IBlock SetTry(IBlock param);
        ICatchClause AddCatcheBefore(ICatchClause param, ICatchClause anchor);
        ICatchClause AddCatcheAfter(ICatchClause param, ICatchClause anchor);
        void RemoveCatche(ICatchClause param);
    }

    public interface ITryStatementNode : IStatementNode {
        ITokenNode FinallyKeyword { get; }
        ITokenNode TryKeyword { get; }
    }
    /// <summary>
    /// A semantic type. It answers three conversion questions: implicit conversion, predefined
    /// implicit conversion, and explicit conversion. In C# only some types can be declared const,
    /// such as the numeric types, bool, char, string and enums, and IsLegalConstantType answers
    /// that question for this type.
    /// </summary>
    public interface IType {
        bool IsImplicitlyConvertibleTo(IType type);
        bool IsPredefinedImplicitlyConvertibleTo(IType type);
        bool IsExplicitlyConvertibleTo(IType type);

        string PresentableName { get; }
        string GetLongPresentableName();
        PsiManager GetManager();
        IType GetScalarType();
        bool IsLegalConstantType();
    }
    /// <summary>
    /// Holds using directives, type declarations and namespace declarations, each placed relative
    /// to an anchor of the same kind. Unlike IMemberOwnerDeclaration, its range methods take an
    /// IElement anchor. ContainingTypeAndNamespaceHolder steps outward to the enclosing holder.
    /// </summary>
    public interface ITypeAndNamespaceHolder : _ITypeAndNamespaceHolder, IElement {
        ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder { get; }
        IUsingDirective[] Imports { get; }
        ITypeDeclaration[] TypeDeclarations { get; }
        INamespaceDeclaration[] NamespaceDeclarations { get; }
        IUsingDirective AddImportBefore(IUsingDirective param, IUsingDirective anchor);
        IUsingDirective AddImportAfter(IUsingDirective param, IUsingDirective anchor);
        void RemoveImport(IUsingDirective param);
        ITypeDeclaration AddTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor);
        ITypeDeclaration AddTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor);
        void RemoveTypeDeclaration(ITypeDeclaration param);
        INamespaceDeclaration AddNamespaceDeclarationBefore(INamespaceDeclaration param, INamespaceDeclaration anchor);
        INamespaceDeclaration AddNamespaceDeclarationAfter(INamespaceDeclaration param, INamespaceDeclaration anchor);
        void RemoveNamespaceDeclaration(INamespaceDeclaration param);
        
        ITopLevelDeclarationsRange GetAllDeclarationsRange();
        ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange);
        ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last);
        void RemoveDeclarationsRange(ITopLevelDeclarationsRange range);
        ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor);
        ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor);
    }
    /// <summary>
    /// Re-types DeclaredElement as ITypeElement for type declarations.
    /// </summary>
    public interface ITypeDeclaration : _ITypeDeclaration, IModifiersOwnerDeclaration {
        new ITypeElement DeclaredElement { get; }
    }
    
    /// <summary>
    /// A type as a declared element. GetMembers() returns every member, and GetMembers(name) takes
    /// a name to select by. Members are also grouped into one array per kind: nested types,
    /// constructors, operators, methods, properties, indexers and events.
    /// </summary>
    public interface ITypeElement : IDeclaredElement {
        string QualifiedName { get; }
        bool IsSubtypeOf(ITypeElement otherType);
        IDeclaredType[] GetSuperTypes();
        ITypeMember[] GetMembers();
        ITypeMember[] GetMembers(string name);
        
        ITypeElement[] NestedTypes { get; }	    
        IConstructor[] Constructors { get; }
        IOperator[] Operators { get; }
        IMethod[] Methods { get; }
        IProperty[] Properties { get; }
        IIndexer[] Indexers { get; }
        IEvent[] Events { get; }

        INamespace GetContainingNamespace();

        /// <summary>
        /// The type parameters of a generic type (C# 2.0); none for any other.
        /// </summary>
        ITypeParameter[] TypeParameters { get; }
        /// <summary>
        /// The name the runtime knows the type by: nested types after '+', generic ones with their
        /// parameter count after '`', as System.Collections.Generic.List`1.
        /// </summary>
        string CLRName { get; }
    }
    public interface ITypeOracleResult {
        IType[] Types { get; }
    }
    public interface ITypeOracleSettings {
        TypeOraclePattern[] Patterns { get; }
    }
    /// <summary>
    /// A type as written. It is either a keyword such as int, given as PredefinedType, or a name
    /// such as System.Text.Encoding, given as Qualification, followed by suffixes in
    /// TypeConstructors. For example, `int*[]` has two suffixes: a `*`, which is an
    /// IUnsafeCodePointerNode, and a `[]`, which is an IRankSpecifierNode.
    /// </summary>
    public interface ITypeUsageNode : ITreeNode {
        IPredefinedTypeReferenceNode PredefinedType { get; }
        IReferenceNameNode Qualification { get; } 
        ITypeConstructorNode[] TypeConstructors { get; }
        
        IPredefinedTypeReferenceNode SetPredefinedType(IPredefinedTypeReferenceNode param);
        IReferenceNameNode SetQualification(IReferenceNameNode param);
        ITypeConstructorNode AddTypeConstructorBefore(ITypeConstructorNode param, ITypeConstructorNode anchor);
        ITypeConstructorNode AddTypeConstructorAfter(ITypeConstructorNode param, ITypeConstructorNode anchor);
        void RemoveTypeConstructor(ITypeConstructorNode param);
    }
    /// <summary>
    /// For `typeof(T)`, TypeName is the type usage T between the parentheses, not an expression.
    /// </summary>
    public interface ITypeofExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        new ITokenNode LPar { get; }
        new ITokenNode RPar { get; }
        ITypeUsageNode TypeName { get; }
        ITokenNode TypeofKeyword { get; }

        ITypeUsageNode SetTypeName(ITypeUsageNode param);
    }
    /// <summary>
    /// For `-x`, `!x` or `~x`, Operand is x and UnaryOperatorType tells which operator is used.
    /// </summary>
    public interface IUnaryOperatorExpression : _IUnaryOperatorExpression, IExpression {
        IExpression Operand { get; }
        UnaryOperatorType UnaryOperatorType { get; }
    }
    /// <summary>
    /// The expression form `unchecked(a * b)`. The statement form `unchecked { }` is
    /// IUncheckedStatement.
    /// </summary>
    public interface IUncheckedExpression : IExpression {
        IExpression Operand { get; }
        
        IExpression SetOperand(IExpression param);
    }
    public interface IUncheckedExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        new ITokenNode LPar { get; }
        new ITokenNode RPar { get; }
        new ITokenNode UncheckedKeyword { get; }
    }
    public interface IUncheckedStatement : IStatement {
        IBlock Body { get; }

        IBlock SetBody(IBlock param);
    }
    public interface IUncheckedStatementNode : IStatementNode {
        ITokenNode UncheckedKeyword { get; }	   
    }
    /// <summary>
    /// For the address-of expression `&amp;x`, Operand is x.
    /// </summary>
    public interface IUnsafeCodeAddressOfExpression : IExpression {
        IExpression Operand { get; }
        
        IExpression SetOperand(IExpression param);
    }
    public interface IUnsafeCodeAddressOfExpressionNode : IUnaryExpressionNode, IExpressionNode {
        ITokenNode Address { get; }	    
    }
    /// <summary>
    /// One pointer in a fixed statement such as `fixed (byte* p = &amp;buf[0])`: it declares p, and
    /// Initial is the part after the equals sign.
    /// </summary>
    public interface IUnsafeCodeFixedPointerDeclaration : IVariableDeclaration {
        IVariableInitializer Initial { get; }
        IReferenceName ScalarTypeName { get; }
        
        IVariableInitializer SetInitial(IVariableInitializer param);
        IReferenceName SetScalarTypeName(IReferenceName param);
    }
    /// <summary>
    /// DeclaringFixedStatement links the declaration back to the fixed statement node that holds
    /// it.
    /// </summary>
    public interface IUnsafeCodeFixedPointerDeclarationNode : IVariableDeclarationNode {
        ITokenNode EquivalenceOp { get; }
        IIdentifierNode Name { get; }
        IUnsafeCodeFixedStatementNode DeclaringFixedStatement { get; }
        ITypeUsageNode TypeUsage { get; }

        IIdentifierNode SetName(IIdentifierNode param);
    }
    public interface IUnsafeCodeFixedPointerInitializer : IVariableInitializer {
        IExpression Value { get; }
        
        IExpression SetValue(IExpression param);
    }
    public interface IUnsafeCodeFixedPointerInitializerNode : IVariableInitializerNode {
        ITokenNode AddressOp { get; }
    }
    /// <summary>
    /// In C#, `fixed (int* p = &amp;a, q = &amp;b) stmt` declares several pointers that share one
    /// type, and PointerDeclarations lists them. Body is the statement during which they stay
    /// valid.
    /// </summary>
    public interface IUnsafeCodeFixedStatement : IStatement {
        IStatement Body { get; }
        IUnsafeCodeFixedPointerDeclaration[] PointerDeclarations { get; }
        
        IStatement SetBody(IStatement param);
        IUnsafeCodeFixedPointerDeclaration AddPointerDeclarationBefore(IUnsafeCodeFixedPointerDeclaration param, IUnsafeCodeFixedPointerDeclaration anchor);
        IUnsafeCodeFixedPointerDeclaration AddPointerDeclarationAfter(IUnsafeCodeFixedPointerDeclaration param, IUnsafeCodeFixedPointerDeclaration anchor);
        void RemovePointerDeclaration(IUnsafeCodeFixedPointerDeclaration param);
    }	
    /// <summary>
    /// Comma holds the separators between the pointer declarations, and TypeUsage is the pointer
    /// type written once for all of them.
    /// </summary>
    public interface IUnsafeCodeFixedStatementNode : IStatementNode {
        ITokenNode[] Comma { get; }
        ITokenNode FixedKeyword { get; }
        new ITokenNode LPar { get; }
        new ITokenNode RPar { get; }
        ITypeUsageNode TypeUsage { get; }

        ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
       
    }
    /// <summary>
    /// For `p-&gt;m`, PointerExpression is p.
    /// </summary>
    public interface IUnsafeCodePointerAccessExpression : IExpression {
        IExpression PointerExpression { get; }
        
        IExpression SetPointerExpression(IExpression param);
    }
    /// <summary>
    /// The syntax side of `p-&gt;m`: NameIdentifier is m and OperationSign is the arrow token.
    /// </summary>
    public interface IUnsafeCodePointerAccessExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        IIdentifierNode NameIdentifier { get; }
        ITokenNode OperationSign { get; }
        
        IIdentifierNode SetNameIdentifier(IIdentifierNode param);
    }
    /// <summary>
    /// For the indirection `*p`, Operand is p.
    /// </summary>
    public interface IUnsafeCodePointerIndirectionExpression : IExpression {
        IExpression Operand { get; }
        
        IExpression SetOperand(IExpression param);
    }
    public interface IUnsafeCodePointerIndirectionExpressionNode : IUnaryExpressionNode, IExpressionNode {
        ITokenNode Indirection { get; }
    }
    /// <summary>
    /// The `*` suffix of a pointer type such as `int*`, one of the type constructors in
    /// ITypeUsageNode.
    /// </summary>
    public interface IUnsafeCodePointerNode : ITypeConstructorNode {
        ITokenNode Sign { get; }	    
    }
    /// <summary>
    /// For `sizeof(int)`, Operand is a type usage, not an expression.
    /// </summary>
    public interface IUnsafeCodeSizeOfExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode {
        new ITokenNode LPar { get; }
        ITypeUsageNode Operand { get; }
        new ITokenNode RPar { get; }
        ITokenNode SizeofKeyword { get; }

        ITypeUsageNode SetOperand(ITypeUsageNode param);
    }
}
