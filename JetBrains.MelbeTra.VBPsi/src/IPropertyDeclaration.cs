/*
 * Describes a property declaration that is a type member with two ordered arrays, accessors and
 * parameters, each edited on its own. Each array has Before and After insertion relative to an
 * anchor of the same element type, returning the added declaration, plus a Remove method.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IPropertyDeclaration : ITypeMemberDeclaration
    {
        IAccessorDeclaration[] AccessorDeclarations { get; }
        IParameterDeclaration[] ParameterDeclarations { get; }

        IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
        IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
        IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);
        IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);

        void RemoveAccessorDeclaration(IAccessorDeclaration param);
        void RemoveParameterDeclaration(IParameterDeclaration param);
    }
}
