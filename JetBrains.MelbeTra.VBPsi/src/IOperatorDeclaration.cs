/*
 * Describes an operator declaration that is a type member. Its parameters form an ordered array,
 * edited by inserting before or after an anchor parameter or by removing one.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOperatorDeclaration : ITypeMemberDeclaration
    {
        IParameterDeclaration[] ParameterDeclarations { get; }

        IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
        IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
        void RemoveParameterDeclaration(IParameterDeclaration param);
    }
}
