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

		/// <summary>
		/// The type element the type stands for, as a resolve result.
		/// </summary>
		Resolve.IResolveResult Resolve();

		/// <summary>
		/// The types given for the type element's type parameters (C# 2.0), as in List&lt;int&gt;.
		/// </summary>
		ISubstitution GetSubstitution();
	}
}
