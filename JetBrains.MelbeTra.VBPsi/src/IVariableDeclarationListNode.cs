/*
 * Syntax node for a group of declared variables. A single type usage, initializer and argument
 * list node are held once for the whole array of declarations. The declarations are edited by
 * inserting before or after an anchor declaration, or by removing one. The type usage, initializer
 * and argument list are replaced through setters, while the As, New, equals and comma tokens are
 * read-only.
 */
using System;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVariableDeclarationListNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IArgumentListNode ArgumentList { get; }
        JetBrains.MelbeTra.Psi.ITokenNode AsKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] Comma { get; }
        IVariableDeclarationNode[] Declarations { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EqSign { get; }
        IVariableInitializerNode Initializer { get; }
        JetBrains.MelbeTra.Psi.ITokenNode NewKeyword { get; }
        ITypeUsageNode Type { get; }
        IArgumentListNode SetArgumentList(IArgumentListNode param);
        IVariableInitializerNode SetInitializer(IVariableInitializerNode param);
        ITypeUsageNode SetType(ITypeUsageNode param);
        IVariableDeclarationNode AddDeclarationBefore(IVariableDeclarationNode param, IVariableDeclarationNode anchor);
        IVariableDeclarationNode AddDeclarationAfter(IVariableDeclarationNode param, IVariableDeclarationNode anchor);
        void RemoveDeclaration(IVariableDeclarationNode param);
    }
}
