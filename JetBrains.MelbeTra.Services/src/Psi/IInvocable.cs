/*
 * Callable element: its parameters, return type and signature, and the index of a given parameter.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IInvocable : IDeclaredElement
	{
		IParameter[] Parameters { get; }
		IType ReturnType { get;}
		InvocableSignature Signature { get; }
		int GetParameterIndex(IParameter parameter);
	}

}
