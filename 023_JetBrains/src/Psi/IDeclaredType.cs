namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// A type that is backed by a type element. IsValueType tells structs apart from reference
	/// types.
	/// </summary>
	public interface IDeclaredType : IType
	{
		ITypeElement GetTypeElement();
		
		bool IsValueType();
	}
}
