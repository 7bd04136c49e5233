/*
 * Base for VB expression nodes; by default the constant is BAD_VALUE, and subclasses such as
 * IndexExpression override the calculation.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  internal class VBExpressionBase : VBCompositeElement
  {
    public VBExpressionBase(CompositeNodeType type)
      : base(type) 
    {
    }

    /// <summary>
    /// Callback that maps a reference expression to a constant value; IndexExpression forwards it
    /// unchanged when evaluating its argument.
    /// </summary>
    public delegate ConstantValue CalculateExternalReference(IReferenceExpression expression);
    public virtual ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
    {
      return ConstantValue.BAD_VALUE;
    }
  }
}
