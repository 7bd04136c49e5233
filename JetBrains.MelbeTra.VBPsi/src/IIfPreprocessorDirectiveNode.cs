/*
 * Defines an #If preprocessor directive node, with If and Then tokens around the condition
 * expression; only the condition has a setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IIfPreprocessorDirectiveNode : IPreprocessorDirectiveNode
  {
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode Expression{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode IfKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ThenKeyword{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpression(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
  }
}
