/*
 * Defines the abstract view of a For Each loop: the iterated expression and the loop variable,
 * each with a setter. The loop variable is typed as a general IVBTreeNode rather than an
 * expression.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IForEachStatement : ILoopStatement
  {
    new JetBrains.MelbeTra.VB.Psi.IExpression Expression{get;}
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode LoopVariable{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode SetLoopVariable(JetBrains.MelbeTra.VB.Psi.IVBTreeNode param);
  }
}
