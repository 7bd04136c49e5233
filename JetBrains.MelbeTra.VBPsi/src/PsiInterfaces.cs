/*
 * Declares the VB tree's interfaces, none of which adds a member of its own; each one places a
 * kind of syntax in the inheritance graph, so code can test or cast by kind. Many kinds come in
 * pairs: a Node interface built on IVBTreeNode and ITreeNode for the tree side, and a plain one
 * built on IVBElement for the element side. The binary expressions add IVBBinaryExpressionNode or
 * IVBBinaryExpression to IExpressionNode or IExpression.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Joins the VB identifier interface with the engine's IIdentifierNode, so a VB identifier node
    /// can be handled through either.
    /// </summary>
    public interface IVBIdentifierNode : _IVBIdentifierNode, IIdentifierNode
    {
    }

    /// <summary>
    /// Every expression is also an IVariableInitializer, so an expression can stand wherever an
    /// initializer is taken; IArrayElementInitializer is an initializer that is not an expression.
    /// </summary>
    public interface IExpression : IVariableInitializer, IVBElement, IElement
    {
    }

    /// <summary>
    /// The tree-side counterpart of IExpression, built the same way on IVariableInitializerNode.
    /// </summary>
    public interface IExpressionNode : IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface ITypeParameterDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    public interface INamespaceMemberDeclaration : IVBDeclaration
    {
    }

    public interface IPrimaryExpression : IExpression
    {
    }

    public interface IDeclaredTypeUsageNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IStatementNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IReferenceName : IVBElement, IElement
    {
    }

    public interface IImportClauseNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IImportClause : IVBElement, IElement
    {
    }

    public interface IVBDeclarationNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface ICharsetModifierNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IStatement : IVBElement, IElement
    {
    }

    public interface IPrimaryExpressionNode : IExpressionNode
    {
    }

    /// <summary>
    /// _IVBDeclarationNode adds nothing to IVBDeclarationNode; ITypeMemberDeclarationNode lists
    /// both.
    /// </summary>
    public interface _IVBDeclarationNode : IVBDeclarationNode
    {
    }

    /// <summary>
    /// Extends the engine's IDeclaration, named in full, so each interface here that derives from
    /// IVBDeclaration is also an engine declaration.
    /// </summary>
    public interface IVBDeclaration : IVBElement, JetBrains.MelbeTra.Psi.IDeclaration, IElement
    {
    }

    public interface IFinallyStatement : IStatement
    {
    }

    /// <summary>
    /// _IVBDeclaration adds nothing to IVBDeclaration. The declarations that name it also list
    /// IVBDeclaration, except ITypeDeclaration, which reaches it through
    /// INamespaceMemberDeclaration.
    /// </summary>
    public interface _IVBDeclaration : IVBDeclaration
    {
    }

    public interface IVBFile : _IVBFile
    {
    }

    public interface ITypeMemberOwnerDeclarationNode : _ITypeMemberOwnerDeclarationNode
    {
    }

    public interface IAttributeTargetNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IVariableInitializerNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IUsingVariableDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    public interface ITypeMemberDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    public interface ITypeMemberDeclarationNode : IVBDeclarationNode, _IVBDeclarationNode
    {
    }

    public interface ILabelDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    public interface IVBFileNode : _IVBFileNode
    {
    }

    public interface ILoopStatement : IStatement
    {
    }

    /// <summary>
    /// Each binary expression node adds IExpressionNode to IVBBinaryExpressionNode, so it is both a
    /// binary node and an expression node.
    /// </summary>
    public interface ILogicalXorExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface ILogicalOrExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface ILogicalAndExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface ILikeExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IIsNotExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IIntegerDivisionExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    /// <summary>
    /// External Sub and Function declarations both derive from IMethodDeclaration rather than
    /// straight from IVBDeclaration.
    /// </summary>
    public interface IExternalSubDeclaration : IMethodDeclaration
    {
    }

    public interface IExternalFunctionDeclaration : IMethodDeclaration
    {
    }

    public interface IExponentiationExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IConcatenationExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    /// <summary>
    /// Anything implementing _ITypeMemberOwnerDeclaration is an ITypeDeclaration, and through it an
    /// INamespaceMemberDeclaration.
    /// </summary>
    public interface _ITypeMemberOwnerDeclaration : ITypeDeclaration
    {
    }

    public interface IVariableInitializer : IVBElement, IElement
    {
    }

    public interface IModulusExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    /// <summary>
    /// The element-side counterpart of the binary nodes: IVBBinaryExpression together with
    /// IExpression.
    /// </summary>
    public interface IModulusExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ILogicalXorExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ILogicalOrExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ILogicalAndExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ILikeExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface IIsNotExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface IIntegerDivisionExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface IInactivePreprocessorBranchNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IExponentiationExpression : IVBBinaryExpression, IExpression
    {
    }

    /// <summary>
    /// An empty argument is still an IArgumentNode, so it can sit in an argument list like any
    /// other argument.
    /// </summary>
    public interface IEmptyArgumentNode : IArgumentNode
    {
    }

    public interface IConcatenationExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ITypeDeclaration : INamespaceMemberDeclaration, _IVBDeclaration
    {
    }

    /// <summary>
    /// IVBElement and IElement are listed again although IStatement already brings them; repeating
    /// a base interface changes nothing in C#.
    /// </summary>
    public interface IStopStatement : IStatement, IVBElement, IElement
    {
    }

    public interface IShiftExpression : IVBBinaryExpression, IExpression
    {
    }

    /// <summary>
    /// Derives from IVBElement, not IStatement, so an option statement is not an IStatement;
    /// IRedimClause and IImportClause are likewise not statements.
    /// </summary>
    public interface IOptionStatement : IVBElement, IElement
    {
    }

    public interface IArrayElementInitializer : IVariableInitializer
    {
    }

    public interface IArgumentNode : IVBTreeNode, ITreeNode, IElement
    {
    }

    public interface IResumeStatement : IStatement
    {
    }

    public interface IRelationalExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IRedimStatement : IStatement
    {
    }

    public interface IRedimClause : IVBElement, IElement
    {
    }

    /// <summary>
    /// Object creation and array creation both reach IPrimaryExpression through INewExpression.
    /// </summary>
    public interface INewExpression : IPrimaryExpression
    {
    }

    public interface INamespacePrefixExpression : IPrimaryExpression
    {
    }

    public interface IMultiplicativeExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface ILoopControlVariableDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    /// <summary>
    /// ILocalDeclarationStatement is an IStatement, while ILocalVariableDeclaration is an
    /// IVBDeclaration; neither derives from the other.
    /// </summary>
    public interface ILocalDeclarationStatement : IStatement
    {
    }

    public interface IInstanceExpression : IPrimaryExpression
    {
    }

    public interface IGetTypeExpression : IPrimaryExpression
    {
    }

    public interface IExitStatement : IStatement
    {
    }

    public interface IEndStatement : IStatement
    {
    }

    public interface IElseStatement : IStatement
    {
    }

    public interface ICatchVariableDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    public interface ICaseStatement : IStatement, IVBElement, IElement
    {
    }

    public interface IBuiltInTypeNameExpression : IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, IElement
    {
    }

    /// <summary>
    /// A variable declaration is a type member declaration, unlike ILocalVariableDeclaration and
    /// ILoopControlVariableDeclaration, which derive straight from IVBDeclaration.
    /// </summary>
    public interface IVariableDeclaration : ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration, IVBElement, IElement
    {
    }

    public interface IVBCommentNode : ICommentNode
    {
    }

    public interface IShiftExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IRelationalExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface IReferenceExpressionNode : _IReferenceExpressionNode
    {
    }

    public interface IObjectCreationExpression : INewExpression
    {
    }

    public interface IMultiplicativeExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface ILocalVariableDeclaration : IVBDeclaration, _IVBDeclaration
    {
    }

    /// <summary>
    /// Literals are primary expressions, and so also IExpression and IVariableInitializer.
    /// </summary>
    public interface ILiteralExpression : IPrimaryExpression
    {
    }

    public interface IIsExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IIsExpression : IVBBinaryExpression, IExpression
    {
    }

    public interface IGotoStatement : IStatement
    {
    }

    public interface IContinueStatement : IStatement
    {
    }

    public interface IConstantDeclaration : ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration
    {
    }

    public interface IBlock : IVBElement, IElement
    {
    }

    public interface IArrayCreationExpression : INewExpression, IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, IElement
    {
    }

    public interface IAdditiveExpressionNode : IVBBinaryExpressionNode, IExpressionNode
    {
    }

    public interface IAdditiveExpression : IVBBinaryExpression, IExpression
    {
    }
}
