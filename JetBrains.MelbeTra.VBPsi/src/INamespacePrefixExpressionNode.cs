/*
 * Describes a primary expression node whose only own child is a read-only Name token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INamespacePrefixExpressionNode : IPrimaryExpressionNode
    {
        ITokenNode Name { get; }
    }
}
