/*
 * Declares the semantic view of an Error statement, exposing the expression that follows it with a
 * setter.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{   
    public interface IErrorStatement : IStatement
	{
        IExpression NextExpression { get; }

        IExpression SetNextExpression(IExpression param);
    }
}
