/*
 * Describes an Option statement node made of the Option keyword, a name identifier and a value
 * identifier. The name and the value can each be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOptionStatementNode : IVBTreeNode
    {
        IVBIdentifierNode Name { get; }
        ITokenNode OptionKeyword { get; }
        IVBIdentifierNode Value { get; }

        IVBIdentifierNode SetName(IVBIdentifierNode param);
        IVBIdentifierNode SetValue(IVBIdentifierNode param);
    }
}
