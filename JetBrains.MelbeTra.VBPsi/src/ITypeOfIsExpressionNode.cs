/*
 * Syntax node for a TypeOf...Is expression. It holds the TypeOf and Is keyword tokens, the tested
 * expression node and the type usage node, and the last two are replaceable through setters. It
 * also counts as a variable initializer node.
 */
using System;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeOfIsExpressionNode : IExpressionNode, IVariableInitializerNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode IsKeyword { get; }
        ITypeUsageNode Type { get; }
        JetBrains.MelbeTra.Psi.ITokenNode TypeOfKeyword { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
        ITypeUsageNode SetType(ITypeUsageNode param);
    }
}
