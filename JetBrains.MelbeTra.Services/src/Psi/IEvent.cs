namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// An event, with its add and remove accessors.
	/// </summary>
	public interface IEvent : IOverridableMember, ITypeMember, IModifiersOwner, IVariable, IDeclaredElement
	{
		IAccessor Adder { get; }
		IAccessor Remover { get; }
		/// <summary>
		/// The raise accessor, which C# does not declare and the engine does not read from metadata:
		/// null.
		/// </summary>
		IAccessor Raiser { get; }
	}
}
