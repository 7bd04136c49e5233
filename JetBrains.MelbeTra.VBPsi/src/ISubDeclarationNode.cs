/*
 * Syntax node for a Sub declaration. It holds the Sub and End Sub tokens, line terminator tokens,
 * and three replaceable children: the body block, the Handles-or-Implements clause and the type
 * parameter list.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISubDeclarationNode : IMethodDeclarationNode, ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IBlockNode Block { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndSub { get; }
        /// <summary>
        /// One node type covers both Handles and Implements, so a single setter serves either
        /// clause.
        /// </summary>
        IHandlesOrImplementsClauseNode HandlesOrImplements { get; }
        JetBrains.MelbeTra.Psi.ITokenNode SubKeyword { get; }
        ITypeParameterListNode TypeParameterList { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IBlockNode SetBlock(IBlockNode param);
        IHandlesOrImplementsClauseNode SetHandlesOrImplements(IHandlesOrImplementsClauseNode param);
        ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param);
    }
}
