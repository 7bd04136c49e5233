/*
 * Interface type element with a flag for whether it can be instantiated.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IInterface : ITypeElement, ITypeMember, IDeclaredElement, IModifiersOwner
	{
		bool CanBeInstantiated { get; }
	}
}
