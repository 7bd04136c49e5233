/*
 * Syntax node for a type parameter's constraint list. It holds the As keyword, brace and comma
 * tokens, and the constraint nodes, which are inserted before or after an anchor constraint or
 * removed. The Constraint property has a singular name but returns an array.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeParameterConstraintListNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode AsKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] Comma { get; }
        ITypeParameterConstraintNode[] Constraint { get; }
        JetBrains.MelbeTra.Psi.ITokenNode LBrace { get; }
        JetBrains.MelbeTra.Psi.ITokenNode RBrace { get; }
        ITypeParameterConstraintNode AddConstraintBefore(ITypeParameterConstraintNode param, ITypeParameterConstraintNode anchor);
        ITypeParameterConstraintNode AddConstraintAfter(ITypeParameterConstraintNode param, ITypeParameterConstraintNode anchor);
        void RemoveConstraint(ITypeParameterConstraintNode param);
    }
}
