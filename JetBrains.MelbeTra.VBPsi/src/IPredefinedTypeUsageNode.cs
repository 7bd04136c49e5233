/*
 * Describes a type usage node whose only own child is a TypeName token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IPredefinedTypeUsageNode : ITypeUsageNode
    {
        ITokenNode TypeName { get; }
    }
}
