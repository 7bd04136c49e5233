/*
 * A constructor initializer with its arguments, a reference and its kind.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConstructorInitializer : _IConstructorInitializer, IArgumentsOwner, IElement
	{
		IReference Reference { get; }
		ConstructorInitializerKind Kind { get; }
	}
}
