/*
 * Invocable element reporting whether it is predefined and whether it is static.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IFunction : IInvocable, IDeclaredElement
	{
		bool IsPredefined { get; }
		bool IsStatic { get; }
	}	
}
