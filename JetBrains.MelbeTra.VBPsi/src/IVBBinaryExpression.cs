/*
 * Element view of a binary expression, with left and right operands that can each be read and
 * replaced on their own.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVBBinaryExpression : IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression LeftExpr { get; }
        IExpression RightExpr { get; }
        IExpression SetLeftExpr(IExpression param);
        IExpression SetRightExpr(IExpression param);
    }
}
