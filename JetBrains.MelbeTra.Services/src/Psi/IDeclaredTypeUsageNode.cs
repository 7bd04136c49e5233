/*
 * Syntax node for a type written in source, held through two replaceable parts: a predefined type
 * reference and a reference name.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclaredTypeUsageNode : ITreeNode
	{
		IPredefinedTypeReferenceNode PredefinedType { get; }
		IReferenceNameNode Qualification { get; }
		
		IPredefinedTypeReferenceNode SetPredefinedType(IPredefinedTypeReferenceNode param);
		IReferenceNameNode SetQualification(IReferenceNameNode param);
	}
}
