/*
 * Describes an On Error statement whose goto expression can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOnErrorStatement : IStatement
    {
        IExpression GotoExpression { get; }

        IExpression SetGotoExpression(IExpression param);
    }
}
