/*
 * Element view of a user type usage that, like IUserDeclaredTypeUsage, exposes only a replaceable
 * reference name.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUserTypeUsage : IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IReferenceName TypeName { get; }
        IReferenceName SetTypeName(IReferenceName param);
    }
}
