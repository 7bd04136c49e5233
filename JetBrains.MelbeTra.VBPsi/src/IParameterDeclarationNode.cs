/*
 * Describes the syntax-tree form of a parameter. It holds attributes, modifier tokens, a name,
 * array modifiers, the As keyword with a type, and an equals sign with a default initializer node.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IParameterDeclarationNode : IVBDeclarationNode
    {
        IArrayModifiersListNode ArrayModifiersList { get; }
        ITokenNode AsKeyword { get; }
        IExpressionNode DefaultInitializerNode { get; }
        ITokenNode EqSign { get; }
        /// <summary>
        /// Modifier is a token array, and this interface gives it no add or remove method.
        /// </summary>
        ITokenNode[] Modifier { get; }
        IVBIdentifierNode Name { get; }
        ITypeUsageNode Type { get; }
        IAttributeListNode attributeList { get; }

        IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param);
        IExpressionNode SetDefaultInitializerNode(IExpressionNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
        ITypeUsageNode SetType(ITypeUsageNode param);
        IAttributeListNode SetattributeList(IAttributeListNode param);
    }
}
