/*
 * Element view of a Throw statement, whose thrown expression is exposed under the name
 * NextExpression.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IThrowStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression NextExpression { get; }
        IExpression SetNextExpression(IExpression param);
    }
}
