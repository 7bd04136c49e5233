/*
 * Describes a Const statement node that declares several constants separated by comma tokens. Its
 * attribute list and modifier list can be replaced through Set methods.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IMultipleConstantDeclarationNode : IVBTreeNode
    {
        IAttributeListNode AttributeList { get; }
        ITokenNode[] Comma { get; }
        ITokenNode ConstKeyword { get; }
        /// <summary>
        /// DeclarationLists and ConstantDeclarations both hold IConstantDeclarationNode elements.
        /// Each array has its own Before, After and Remove methods, so an edit must go through the
        /// methods for the array being changed.
        /// </summary>
        IConstantDeclarationNode[] DeclarationLists { get; }
        IModifierListNode ModifierList { get; }
        IConstantDeclarationNode[] ConstantDeclarations { get; }

        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
        IConstantDeclarationNode AddConstantDeclarationBefore(IConstantDeclarationNode param, IConstantDeclarationNode anchor);
        IConstantDeclarationNode AddDeclarationListBefore(IConstantDeclarationNode param, IConstantDeclarationNode anchor);
        IConstantDeclarationNode AddConstantDeclarationAfter(IConstantDeclarationNode param, IConstantDeclarationNode anchor);
        IConstantDeclarationNode AddDeclarationListAfter(IConstantDeclarationNode param, IConstantDeclarationNode anchor);

        void RemoveConstantDeclaration(IConstantDeclarationNode param);
        void RemoveDeclarationList(IConstantDeclarationNode param);
    }
}
