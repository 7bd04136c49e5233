/*
 * Enum type element with its underlying type and its member elements.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnum : ITypeElement, ITypeMember, IDeclaredElement, IModifiersOwner
	{
		IType GetUnderlyingType();
		IEnumMember[] EnumMembers { get; }
	}
}
