/*
 * Defines the syntax node for a statement that wraps a label declaration node, which can be read
 * or replaced.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILabelStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.VB.Psi.ILabelDeclarationNode DeclarationNode{get;}

    new JetBrains.MelbeTra.VB.Psi.ILabelDeclarationNode SetDeclarationNode(JetBrains.MelbeTra.VB.Psi.ILabelDeclarationNode param);
  }
}
