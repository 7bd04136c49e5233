/*
 * Declares a method declaration that is a type member. Its parameters form an ordered array,
 * edited by inserting a parameter before or after an anchor parameter, or by removing one.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IMethodDeclaration : ITypeMemberDeclaration
    {
        IParameterDeclaration[] ParameterDeclarations { get; }

        IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
        IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
        void RemoveParameterDeclaration(IParameterDeclaration param);
    }
}
