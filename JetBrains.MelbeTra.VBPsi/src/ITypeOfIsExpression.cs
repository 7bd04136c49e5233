/*
 * Element view of a TypeOf...Is expression. Only the tested expression is reachable here; the type
 * is available on the node form only.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeOfIsExpression : IExpression, IVariableInitializer, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
