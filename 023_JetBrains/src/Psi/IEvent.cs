namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// An event, with its add and remove accessors.
	/// </summary>
	public interface IEvent : IOverridableMember, ITypeMember, IModifiersOwner, IVariable, IDeclaredElement
	{
		IAccessor Adder { get; }
		IAccessor Remover { get; }
	}
}
