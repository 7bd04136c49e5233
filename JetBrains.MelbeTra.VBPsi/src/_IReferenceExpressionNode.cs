/*
 * Describes a reference expression node as a base expression, a Dot token, an identifier and a
 * type argument list. The base, identifier and type arguments can each be replaced through a
 * setter, while Dot is read-only.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _IReferenceExpressionNode : IPrimaryExpressionNode, IExpressionNode, IVariableInitializerNode, IVBTreeNode, ITreeNode, IElement
    {
        IPrimaryExpressionNode BaseExpressionNode { get; }
        ITokenNode Dot { get; }
        IVBIdentifierNode Reference { get; }
        ITypeArgumentListNode TypeArgumentList { get; }
        IPrimaryExpressionNode SetBaseExpressionNode(IPrimaryExpressionNode param);
        IVBIdentifierNode SetReference(IVBIdentifierNode param);
        ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param);
	}
}
