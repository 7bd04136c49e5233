/*
 * Defines a syntax node that declares a label, holding the label name node and a setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILabelDeclarationNode : IVBTreeNode
  {
    JetBrains.MelbeTra.VB.Psi.ILabelNameNode LabelName{get;}

    JetBrains.MelbeTra.VB.Psi.ILabelNameNode SetLabelName(JetBrains.MelbeTra.VB.Psi.ILabelNameNode param);
  }
}
