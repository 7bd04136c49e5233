/*
 * An operator element with two flags, one for implicit and one for explicit.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConversionOperator : IOperator, IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner
	{
		bool IsImplicit { get; }
		bool IsExplicit { get; }
	}
}
