/*
 * Describes the syntax-tree form of an operator declaration. It holds the Operator keyword, the
 * operator sign, the parameter list, the As keyword with return type and return attributes, the
 * body block, End Operator and line terminators.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOperatorDeclarationNode : ITypeMemberDeclarationNode
    {
        ITokenNode AsKeyword { get; }
        IAttributeListNode AttributeList { get; }
        IBlockNode Block { get; }
        ITokenNode EndOperator { get; }
        IModifierListNode ModifierList { get; }
        /// <summary>
        /// The operator sign token has no setter here, unlike the attribute lists, modifiers,
        /// parameters, return type and block.
        /// </summary>
        ITokenNode OpSign { get; }
        ITokenNode OperatorKeyword { get; }
        IParameterListNode ParameterList { get; }
        IAttributeListNode ReturnAttributeList { get; }
        ITypeUsageNode ReturnType { get; }
        ITokenNode[] lineTerminator { get; }

        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IBlockNode SetBlock(IBlockNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
        IParameterListNode SetParameterList(IParameterListNode param);
        IAttributeListNode SetReturnAttributeList(IAttributeListNode param);
        ITypeUsageNode SetReturnType(ITypeUsageNode param);
    }
}
