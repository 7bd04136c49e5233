/*
 * Defines the concrete Implements clause node: the Implements keyword and the member-specifier
 * reference-name nodes. The commas between them are inherited from IHandlesOrImplementsClauseNode.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImplementsClauseNode : IHandlesOrImplementsClauseNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode ImplementsKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode[] MemberSpecifiersNode{get;}

    /// <summary>
    /// Specifier nodes are inserted before or after an anchor node from the same array, or removed.
    /// The keyword token has no setter.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode AddMemberSpecifiersNodeBefore(JetBrains.MelbeTra.VB.Psi.IReferenceNameNode param, JetBrains.MelbeTra.VB.Psi.IReferenceNameNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode AddMemberSpecifiersNodeAfter(JetBrains.MelbeTra.VB.Psi.IReferenceNameNode param, JetBrains.MelbeTra.VB.Psi.IReferenceNameNode anchor);
    new void RemoveMemberSpecifiersNode(JetBrains.MelbeTra.VB.Psi.IReferenceNameNode param);
  }
}
