/*
 * Describes a variable declaration statement node that holds declaration lists separated by comma
 * tokens, with attribute and modifier lists that can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IMultipleVariableDeclarationNode : IVBTreeNode
    {
        IAttributeListNode AttributeList { get; }
        ITokenNode[] Comma { get; }
        IVariableDeclarationListNode[] DeclarationLists { get; }
        IModifierListNode ModifierList { get; }
        /// <summary>
        /// This array has no add or remove method. Only DeclarationLists, whose elements are
        /// IVariableDeclarationListNode, can be edited through this interface.
        /// </summary>
        IVariableDeclarationNode[] VariableDeclarations { get; }

        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
        IVariableDeclarationListNode AddDeclarationListBefore(IVariableDeclarationListNode param, IVariableDeclarationListNode anchor);
        IVariableDeclarationListNode AddDeclarationListAfter(IVariableDeclarationListNode param, IVariableDeclarationListNode anchor);

        void RemoveDeclarationList(IVariableDeclarationListNode param);
    }
}
