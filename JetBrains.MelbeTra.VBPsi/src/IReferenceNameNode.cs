/*
 * Describes a reference name node holding a Dot token, a name identifier and a type argument list.
 * The identifier and the type argument list can be replaced through their setters.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IReferenceNameNode : IVBTreeNode
    {
        ITokenNode Dot { get; }
        IVBIdentifierNode NameIdentifier { get; }
        ITypeArgumentListNode TypeArgumentList { get; }

        IVBIdentifierNode SetNameIdentifier(IVBIdentifierNode param);
        ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param);
    }
}
