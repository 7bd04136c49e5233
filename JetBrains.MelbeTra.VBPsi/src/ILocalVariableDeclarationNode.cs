/*
 * Defines the declarator node for one local variable: its identifier and an array-modifiers list,
 * each with a setter. The type and initializer belong to the enclosing ILocalDeclarationListNode.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILocalVariableDeclarationNode : IVBTreeNode
  {
    JetBrains.MelbeTra.VB.Psi.IArrayModifiersListNode ArrayModifiersList{get;}
    JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode Name{get;}

    JetBrains.MelbeTra.VB.Psi.IArrayModifiersListNode SetArrayModifiersList(JetBrains.MelbeTra.VB.Psi.IArrayModifiersListNode param);
    JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode SetName(JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode param);
  }
}
