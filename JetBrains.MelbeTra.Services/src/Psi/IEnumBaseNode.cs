/*
 * The colon and underlying type usage after an enum name; the type usage can be replaced.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnumBaseNode : ITreeNode
	{
		ITokenNode Colon { get;}
		IDeclaredTypeUsageNode UnderlyingType { get; }
		
		IDeclaredTypeUsageNode SetUnderlyingType(IDeclaredTypeUsageNode param);
	}
}
