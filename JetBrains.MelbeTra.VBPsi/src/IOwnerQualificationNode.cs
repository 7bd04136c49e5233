/*
 * Describes a qualification node: a reference name that can be replaced, plus a Dot token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOwnerQualificationNode : IVBTreeNode
    {
        ITokenNode Dot { get; }
        IReferenceNameNode Qualifier { get; }

        IReferenceNameNode SetQualifier(IReferenceNameNode param);
    }
}
