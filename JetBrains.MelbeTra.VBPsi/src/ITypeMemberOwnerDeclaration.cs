/*
 * Declaration that owns type members, exposing them as one flat ITypeMemberDeclaration array, with
 * no edit methods of its own.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeMemberOwnerDeclaration : _ITypeMemberOwnerDeclaration, ITypeDeclaration, INamespaceMemberDeclaration, IVBDeclaration, _IVBDeclaration, IVBElement, JetBrains.MelbeTra.Psi.IDeclaration, JetBrains.MelbeTra.Psi.IElement
    {
        ITypeMemberDeclaration[] MemberDeclarations { get; }
    }
}
