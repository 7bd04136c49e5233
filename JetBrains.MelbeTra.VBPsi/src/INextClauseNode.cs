/*
 * Describes a Next clause node that holds the Next keyword, comma tokens and an array of
 * expressions. The expressions can be inserted before or after an anchor expression, or removed.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INextClauseNode : IVBTreeNode
    {
        ITokenNode[] Comma { get; }
        IExpressionNode[] NextExpressions { get; }
        ITokenNode NextKeyword { get; }

        IExpressionNode AddNextExpressionBefore(IExpressionNode param, IExpressionNode anchor);
        IExpressionNode AddNextExpressionAfter(IExpressionNode param, IExpressionNode anchor);
        void RemoveNextExpression(IExpressionNode param);
    }
}
