/*
 * Element view of a Using statement, exposing its resource variable declaration, which can be read
 * or replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUsingStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IUsingVariableDeclaration VariableDeclaration { get; }
        IUsingVariableDeclaration SetVariableDeclaration(IUsingVariableDeclaration param);
    }
}
