/*
 * Defines the abstract view of a counted For loop, made of a loop variable and start, end and step
 * expressions.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IForStatement : ILoopStatement
  {
    new JetBrains.MelbeTra.VB.Psi.IExpression EndExpression{get;}
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode LoopVariable{get;}
    new JetBrains.MelbeTra.VB.Psi.IExpression StartExpression{get;}
    new JetBrains.MelbeTra.VB.Psi.IExpression StepExpression{get;}

    /// <summary>
    /// Every getter has a matching Set method that returns the same type, four pairs in all, so
    /// each part of the loop can be replaced on its own.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IExpression SetEndExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode SetLoopVariable(JetBrains.MelbeTra.VB.Psi.IVBTreeNode param);
    new JetBrains.MelbeTra.VB.Psi.IExpression SetStartExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
    new JetBrains.MelbeTra.VB.Psi.IExpression SetStepExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
  }
}
