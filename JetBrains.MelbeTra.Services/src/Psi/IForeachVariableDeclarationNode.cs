/*
 * Syntax node of the foreach iteration variable: its name identifier and type usage, each replaced
 * by a Set method returning a node of that kind.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForeachVariableDeclarationNode : IVariableDeclarationNode, _IVariableDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		IIdentifierNode Name { get; }
		ITypeUsageNode TypeUsage { get; }
		
		IIdentifierNode SetName(IIdentifierNode param);
		ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
	}
}
