/*
 * Goto statement element whose target label reference is replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IGotoStatement : IStatement, _IStatement, IElement
	{
		ILabelReferenceElement Target { get; }
		ILabelReferenceElement SetTarget(ILabelReferenceElement param);
	}
}
