/*
 * A variable whose declared element also carries a constant value.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConstant : IVariable, IDeclaredElement
	{
		ConstantValue Value { get; }
	}
}
