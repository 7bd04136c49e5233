/*
 * Exposes a declared element through its single property.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IElementPointer
	{
		IDeclaredElement DeclaredElement { get; }
	}
}
