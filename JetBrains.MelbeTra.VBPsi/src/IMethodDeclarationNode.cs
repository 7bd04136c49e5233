/*
 * Describes the syntax-tree form of a method declaration with four child nodes: attributes,
 * modifiers, name and parameter list. Each child can be read through its getter and replaced
 * through a matching Set method that returns a node of the same type.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IMethodDeclarationNode : ITypeMemberDeclarationNode
    {
        IAttributeListNode AttributeList { get; }
        IModifierListNode ModifierList { get; }
        IVBIdentifierNode Name { get; }
        IParameterListNode ParameterList { get; }

        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
        IParameterListNode SetParameterList(IParameterListNode param);
    }
}
