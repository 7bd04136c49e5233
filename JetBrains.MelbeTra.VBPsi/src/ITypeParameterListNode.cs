/*
 * Syntax node for a type parameter list, with the same token shape as ITypeArgumentListNode:
 * parentheses, Of and commas. Parameter declarations are inserted before or after an anchor
 * declaration, or removed. IStructureDeclarationNode and ISubDeclarationNode reach their
 * parameters through this node.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeParameterListNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode[] Comma { get; }
        JetBrains.MelbeTra.Psi.ITokenNode LPar { get; }
        JetBrains.MelbeTra.Psi.ITokenNode OfKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode RPar { get; }
        ITypeParameterDeclarationNode[] TypeParameterDeclarations { get; }
        ITypeParameterDeclarationNode AddTypeParameterDeclarationBefore(ITypeParameterDeclarationNode param, ITypeParameterDeclarationNode anchor);
        ITypeParameterDeclarationNode AddTypeParameterDeclarationAfter(ITypeParameterDeclarationNode param, ITypeParameterDeclarationNode anchor);
        void RemoveTypeParameterDeclaration(ITypeParameterDeclarationNode param);
    }
}
