/*
 * Gives every namespace-member declaration node a name identifier with both a getter and a setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INamespaceMemberDeclarationNode : IVBDeclarationNode
    {
        IVBIdentifierNode Name { get; }

        IVBIdentifierNode SetName(IVBIdentifierNode param);
    }
}
