/*
 * Indexer element with getter and setter accessors and flags saying whether it can be read or
 * written.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IIndexer : ITypeOwner, IOverridableMember, ITypeMember, IModifiersOwner, IInvocable, IDeclaredElement
	{
		IAccessor Getter { get; }
		IAccessor Setter { get; }
		bool IsReadable { get; }
		bool IsWritable { get; }
	}
}
