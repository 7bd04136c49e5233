/*
 * Syntax node of a base list: the colon, the comma tokens and the listed type usages, which are
 * inserted against an anchor or removed.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IExtendsListNode : ITreeNode
	{
		ITokenNode Colon { get; }
		ITokenNode[] Comma { get; }
		IDeclaredTypeUsageNode[] ExtendedInterfaces { get; }
		IDeclaredTypeUsageNode AddExtendedInterfaceBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
		IDeclaredTypeUsageNode AddExtendedInterfaceAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
		void RemoveExtendedInterface(IDeclaredTypeUsageNode param);
	}
}
