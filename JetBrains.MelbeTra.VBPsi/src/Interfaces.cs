/*
 * Declares the Visual Basic syntax-tree interfaces. Many come in pairs: a plain element interface
 * exposes semantic children such as IExpression or IReferenceName, and a matching Node interface
 * extends ITreeNode and adds the concrete tokens (keywords, commas, parentheses, terminators) as
 * ITokenNode members. A single child is read through a getter and replaced through a Set method
 * that returns the same type. Repeated children are exposed as arrays and edited through
 * AddXBefore, AddXAfter and RemoveX. No Set or Add method in this file takes an ITokenNode, so
 * tokens here are read-only.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Element view of an accessor, reduced to its parameters: ParameterDeclarations reads them,
    /// and the Before/After pair places a new declaration relative to an existing anchor
    /// declaration.
    /// </summary>
    public interface IAccessorDeclaration : IVBDeclaration, _IVBDeclaration, IVBElement, IDeclaration, IElement
    {
	IParameterDeclaration[] ParameterDeclarations { get; }
	IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
	IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
	void RemoveParameterDeclaration(IParameterDeclaration param);
    }

    /// <summary>
    /// Tree view of the same accessor, with Keyword and End tokens around a Block. lineTerminator
    /// is an array, so it can hold several terminator tokens.
    /// </summary>
    public interface IAccessorDeclarationNode : IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, ITreeNode, IElement
    {
	IAttributeListNode AttributeList { get; }
	IBlockNode Block { get; }
	ITokenNode End { get; }
	ITokenNode Keyword { get; }
	IModifierListNode ModifierList { get; }
	IParameterListNode ParameterList { get; }
	ITokenNode[] lineTerminator { get; }
	IAttributeListNode SetAttributeList(IAttributeListNode param);
	IBlockNode SetBlock(IBlockNode param);
	IModifierListNode SetModifierList(IModifierListNode param);
	IParameterListNode SetParameterList(IParameterListNode param);
    }

    /// <summary>
    /// AddHandler seen through its two operands, both as semantic expressions.
    /// </summary>
    public interface IAddHandlerStatement : IStatement, IVBElement, IElement
    {
	IExpression EventExpression { get; }
	IExpression HandlerExpression { get; }
	IExpression SetEventExpression(IExpression param);
	IExpression SetHandlerExpression(IExpression param);
    }

    /// <summary>
    /// The node form carries the same two operands as IExpressionNode, plus the AddHandler keyword
    /// and the single Comma token between them.
    /// </summary>
    public interface IAddHandlerStatementNode : IStatementNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode AddHandlerKeyword { get; }
	ITokenNode Comma { get; }
	IExpressionNode EventExpressionNode { get; }
	IExpressionNode HandlerExpressionNode { get; }
	IExpressionNode SetEventExpressionNode(IExpressionNode param);
	IExpressionNode SetHandlerExpressionNode(IExpressionNode param);
    }

    /// <summary>
    /// Also an IVariableInitializer, so an AddressOf expression can stand wherever an initializer
    /// is typed.
    /// </summary>
    public interface IAddressOfExpression : IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, IElement
    {
	IExpression Expression { get; }
	IExpression SetExpression(IExpression param);
    }

    public interface IAddressOfExpressionNode : IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode AddressOfKeyword { get; }
	IExpressionNode ExpressionNode { get; }
	IExpressionNode SetExpressionNode(IExpressionNode param);
    }

    public interface IAliasClauseNode : IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode AliasKeyword { get; }
	ITokenNode AliasName { get; }
    }

    /// <summary>
    /// Arguments and Comma are parallel arrays of separate node kinds. Adding or removing an
    /// argument goes through the anchor-based methods; Comma has no editing method of its own.
    /// </summary>
    public interface IArgumentListNode : IVBTreeNode, ITreeNode, IElement
    {
	IArgumentNode[] Arguments { get; }
	ITokenNode[] Comma { get; }
	ITokenNode LPar { get; }
	ITokenNode RPar { get; }
	IArgumentNode AddArgumentBefore(IArgumentNode param, IArgumentNode anchor);
	IArgumentNode AddArgumentAfter(IArgumentNode param, IArgumentNode anchor);
	void RemoveArgument(IArgumentNode param);
    }

    /// <summary>
    /// One array bound with two expression slots and a ToKeyword token, each slot replaceable
    /// through its own setter.
    /// </summary>
    public interface IArrayBoundNode : IVBTreeNode, ITreeNode, IElement
    {
	IExpressionNode Bound1 { get; }
	IExpressionNode Bound2 { get; }
	ITokenNode ToKeyword { get; }
	IExpressionNode SetBound1(IExpressionNode param);
	IExpressionNode SetBound2(IExpressionNode param);
    }

    /// <summary>
    /// Combines a list of array modifiers with an optional element initializer; NewLeyword is the
    /// token member for the keyword.
    /// </summary>
    public interface IArrayCreationExpressionNode : INewExpressionNode, IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
	IArrayElementInitializerNode ArrayInitializer { get; }
	IArrayModifiersListNode ArrayModifiersList { get; }
	ITokenNode NewLeyword { get; }
	IArrayElementInitializerNode SetArrayInitializer(IArrayElementInitializerNode param);
	IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param);
    }

    public interface IArrayElementInitializerNode : IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode[] Comma { get; }
	IVariableInitializerNode[] Initializer { get; }
	ITokenNode LBrace { get; }
	ITokenNode RBrace { get; }
	IVariableInitializerNode AddInitializerBefore(IVariableInitializerNode param, IVariableInitializerNode anchor);
	IVariableInitializerNode AddInitializerAfter(IVariableInitializerNode param, IVariableInitializerNode anchor);
	void RemoveInitializer(IVariableInitializerNode param);
    }

    public interface IArrayModifierNode : IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode LPar { get; }
	ITokenNode RPar { get; }
    }

    public interface IArrayModifiersListNode : IVBTreeNode, ITreeNode, IElement
    {
	IArrayModifierNode[] ArrayModifiers { get; }
	IArrayModifierNode AddArrayModifierBefore(IArrayModifierNode param, IArrayModifierNode anchor);
	IArrayModifierNode AddArrayModifierAfter(IArrayModifierNode param, IArrayModifierNode anchor);
	void RemoveArrayModifier(IArrayModifierNode param);
    }

    /// <summary>
    /// A rank modifier holds only its Commas, while the size modifier below holds ArrayBounds. Both
    /// share LPar and RPar through IArrayModifierNode.
    /// </summary>
    public interface IArrayRankModifierNode : IArrayModifierNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode[] Commas { get; }
    }

    public interface IArraySizeModifierNode : IArrayModifierNode, IVBTreeNode, ITreeNode, IElement
    {
	IArrayBoundNode[] ArrayBounds { get; }
	ITokenNode[] Comma { get; }
	IArrayBoundNode AddArrayBoundBefore(IArrayBoundNode param, IArrayBoundNode anchor);
	IArrayBoundNode AddArrayBoundAfter(IArrayBoundNode param, IArrayBoundNode anchor);
	void RemoveArrayBound(IArrayBoundNode param);
    }

    /// <summary>
    /// LValue is typed as IPrimaryExpression while RValue accepts any IExpression. The narrower
    /// type also applies to SetLValue.
    /// </summary>
    public interface IAssignmentStatement : IStatement, IVBElement, IElement
    {
	IPrimaryExpression LValue { get; }
	IExpression RValue { get; }
	IPrimaryExpression SetLValue(IPrimaryExpression param);
	IExpression SetRValue(IExpression param);
    }

    /// <summary>
    /// OpSign keeps the assignment operator token between the two operand nodes.
    /// </summary>
    public interface IAssignmentStatementNode : IStatementNode, IVBTreeNode, ITreeNode, IElement
    {
	IPrimaryExpressionNode LValueNode { get; }
	ITokenNode OpSign { get; }
	IExpressionNode RValueNode { get; }
	IPrimaryExpressionNode SetLValueNode(IPrimaryExpressionNode param);
	IExpressionNode SetRValueNode(IExpressionNode param);
    }

    /// <summary>
    /// Element view of an attribute: only its type name, as an IReferenceName.
    /// </summary>
    public interface IAttribute : IVBElement, IElement
    {
	IReferenceName AttributeType { get; }
	IReferenceName SetAttributeType(IReferenceName param);
    }

    public interface IAttributeListNode : IVBTreeNode, ITreeNode, IElement
    {
	IAttributeNode[] Attributes { get; }
	ITokenNode[] Comma { get; }
	ITokenNode LeftAngle { get; }
	ITokenNode RightAngle { get; }
	IAttributeNode AddAttributeBefore(IAttributeNode param, IAttributeNode anchor);
	IAttributeNode AddAttributeAfter(IAttributeNode param, IAttributeNode anchor);
	void RemoveAttribute(IAttributeNode param);
    }

    /// <summary>
    /// The node adds an optional Target with its Colon token and an ArgumentList, each replaceable.
    /// </summary>
    public interface IAttributeNode : IVBTreeNode, ITreeNode, IElement
    {
	IArgumentListNode ArgumentList { get; }
	IReferenceNameNode AttributeTypeNode { get; }
	ITokenNode Colon { get; }
	IAttributeTargetNode Target { get; }
	IArgumentListNode SetArgumentList(IArgumentListNode param);
	IReferenceNameNode SetAttributeTypeNode(IReferenceNameNode param);
	IAttributeTargetNode SetTarget(IAttributeTargetNode param);
    }

    /// <summary>
    /// Statements and StatementTerminators are separate arrays, and only statements have add and
    /// remove methods.
    /// </summary>
    public interface IBlockNode : IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode[] StatementTerminators { get; }
	IStatementNode[] Statements { get; }
	IStatementNode AddStatementBefore(IStatementNode param, IStatementNode anchor);
	IStatementNode AddStatementAfter(IStatementNode param, IStatementNode anchor);
	void RemoveStatement(IStatementNode param);
    }

    public interface IBuiltInTypeNameExpressionNode : IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode TypeName { get; }
    }

    /// <summary>
    /// A case clause has a main Expression and a second ToExpression. The node form adds IsKeyword
    /// and ToKeyword tokens.
    /// </summary>
    public interface ICaseClause : IVBElement, IElement
    {
	IExpression Expression { get; }
	IExpression ToExpression { get; }
	IExpression SetExpression(IExpression param);
	IExpression SetToExpression(IExpression param);
    }

    public interface ICaseClauseNode : IVBTreeNode, ITreeNode, IElement
    {
	IExpressionNode ExpressionNode { get; }
	ITokenNode IsKeyword { get; }
	IExpressionNode ToExpressionNode { get; }
	ITokenNode ToKeyword { get; }
	IExpressionNode SetExpressionNode(IExpressionNode param);
	IExpressionNode SetToExpressionNode(IExpressionNode param);
    }

    /// <summary>
    /// Holds several case clauses separated by Comma tokens, an ElseKeyword token and the Block of
    /// statements under the case.
    /// </summary>
    public interface ICaseStatementNode : IStatementNode, IVBTreeNode, ITreeNode, IElement
    {
	IBlockNode Block { get; }
	ICaseClauseNode[] CaseClauses { get; }
	ITokenNode CaseKeyword { get; }
	ITokenNode[] Comma { get; }
	ITokenNode ElseKeyword { get; }
	ITokenNode[] lineTerminator { get; }
	IBlockNode SetBlock(IBlockNode param);
	ICaseClauseNode AddCaseClauseBefore(ICaseClauseNode param, ICaseClauseNode anchor);
	ICaseClauseNode AddCaseClauseAfter(ICaseClauseNode param, ICaseClauseNode anchor);
	void RemoveCaseClause(ICaseClauseNode param);
    }

    public interface ICastExpression : IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, IElement
    {
	IExpression Expression { get; }
	IExpression SetExpression(IExpression param);
    }

    /// <summary>
    /// The node adds Keyword, parentheses, a Comma and a Type usage next to the operand expression.
    /// </summary>
    public interface ICastExpressionNode : IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode Comma { get; }
	IExpressionNode ExpressionNode { get; }
	ITokenNode Keyword { get; }
	ITokenNode LPar { get; }
	ITokenNode RPar { get; }
	ITypeUsageNode Type { get; }
	IExpressionNode SetExpressionNode(IExpressionNode param);
	ITypeUsageNode SetType(ITypeUsageNode param);
    }

    /// <summary>
    /// A catch clause seen as its caught variable plus one extra expression. The node pairs that
    /// expression with a WhenKeyword token.
    /// </summary>
    public interface ICatchStatement : IStatement, IVBElement, IElement
    {
	ICatchVariableDeclaration CatchVariable { get; }
	IExpression Expression { get; }
	ICatchVariableDeclaration SetCatchVariable(ICatchVariableDeclaration param);
	IExpression SetExpression(IExpression param);
    }

    public interface ICatchStatementNode : IStatementNode, IVBTreeNode, ITreeNode, IElement
    {
	IBlockNode Block { get; }
	ITokenNode CatchKeyword { get; }
	ICatchVariableDeclarationNode CatchVariableNode { get; }
	IExpressionNode ExpressionNode { get; }
	ITokenNode WhenKeyword { get; }
	ITokenNode[] lineTerminator { get; }
	IBlockNode SetBlock(IBlockNode param);
	ICatchVariableDeclarationNode SetCatchVariableNode(ICatchVariableDeclarationNode param);
	IExpressionNode SetExpressionNode(IExpressionNode param);
    }

    public interface ICatchVariableDeclarationNode : IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode AsKeyword { get; }
	IVBIdentifierNode Name { get; }
	ITypeUsageNode Type { get; }
	IVBIdentifierNode SetName(IVBIdentifierNode param);
	ITypeUsageNode SetType(ITypeUsageNode param);
    }

    /// <summary>
    /// The Inherits clause of a class: the keyword token and one declared type usage.
    /// </summary>
    public interface IClassBaseClauseNode : IVBTreeNode, ITreeNode, IElement
    {
	ITokenNode InheritsKeyword { get; }
	IDeclaredTypeUsageNode InheritsType { get; }
	IDeclaredTypeUsageNode SetInheritsType(IDeclaredTypeUsageNode param);
    }
}
