/*
 * Primary expression that holds a base primary expression, which can be read and replaced through
 * SetBaseExpression.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _IReferenceExpression : IPrimaryExpression, IExpression, IVariableInitializer, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IPrimaryExpression BaseExpression { get; }
        IPrimaryExpression SetBaseExpression(IPrimaryExpression param);
    }
}
