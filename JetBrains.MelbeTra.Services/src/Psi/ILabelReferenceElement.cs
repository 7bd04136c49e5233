/*
 * Element naming a label, such as a goto target, with its reference.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ILabelReferenceElement : _ILabelReferenceElement, IElement
	{
		IReference Reference { get; }
	}
}
