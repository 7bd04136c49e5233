/*
 * Describes a tree node that holds a declaration's modifiers as an array of tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IModifierListNode : IVBTreeNode
    {
        ITokenNode[] Modifiers { get; }
    }
}
