/*
 * Describes a declared type usage node whose only own child is a TypeName token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IPredefinedDeclaredTypeUsageNode : IDeclaredTypeUsageNode
    {
        ITokenNode TypeName { get; }
    }
}
