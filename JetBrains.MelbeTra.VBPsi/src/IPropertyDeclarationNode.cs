/*
 * Describes the syntax-tree form of a property declaration. It holds the Property keyword, the
 * name, the parameter list, the As keyword with type and return attributes, and the implements
 * clause. It also holds the attribute and modifier lists, the accessor nodes, End Property and
 * line terminators.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IPropertyDeclarationNode : ITypeMemberDeclarationNode
    {
        /// <summary>
        /// Among this interface's own members, accessors are the only array edited item by item.
        /// The single-node children are replaced whole through their Set methods. The keyword
        /// tokens and line terminators are read-only.
        /// </summary>
        IAccessorDeclarationNode[] AccessorDeclarationsNode { get; }
        ITokenNode AsKeyword { get; }
        IAttributeListNode AttributeList { get; }
        ITokenNode EndProperty { get; }
        IImplementsClauseNode ImplementsClause { get; }
        IModifierListNode ModifierList { get; }
        IVBIdentifierNode Name { get; }
        IParameterListNode ParameterList { get; }
        ITokenNode PropertyKeyword { get; }
        IAttributeListNode ReturnAttributeList { get; }
        ITypeUsageNode Type { get; }
        ITokenNode[] lineTerminator { get; }

        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IImplementsClauseNode SetImplementsClause(IImplementsClauseNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
        IParameterListNode SetParameterList(IParameterListNode param);
        IAttributeListNode SetReturnAttributeList(IAttributeListNode param);
        ITypeUsageNode SetType(ITypeUsageNode param);
        IAccessorDeclarationNode AddAccessorDeclarationsNodeBefore(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor);
        IAccessorDeclarationNode AddAccessorDeclarationsNodeAfter(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor);
        void RemoveAccessorDeclarationsNode(IAccessorDeclarationNode param);
    }
}
