/*
 * Describes a parameter declaration whose default initializer expression can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IParameterDeclaration : IVBDeclaration
    {
        IExpression DefaultInitializer { get; }

        IExpression SetDefaultInitializer(IExpression param);
    }
}
