/*
 * Extends the new-expression node with a New keyword token and an argument list that can be read
 * and replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IObjectCreationExpressionNode : INewExpressionNode
    {
        IArgumentListNode ArgumentList { get; }
        ITokenNode NewKeyword { get; }

        IArgumentListNode SetArgumentList(IArgumentListNode param);
    }
}
