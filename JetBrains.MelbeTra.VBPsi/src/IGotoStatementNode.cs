/*
 * Defines a GoTo statement node, which holds the keyword token and the target label name, with a
 * setter for the label.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IGotoStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode GotoKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.ILabelNameNode LabelName{get;}

    new JetBrains.MelbeTra.VB.Psi.ILabelNameNode SetLabelName(JetBrains.MelbeTra.VB.Psi.ILabelNameNode param);
  }
}
