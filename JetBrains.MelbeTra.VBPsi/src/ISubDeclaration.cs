/*
 * Element view of a Sub declaration. It adds type parameter editing to IMethodDeclaration: read
 * the array, insert a parameter before or after an anchor parameter, or remove one.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISubDeclaration : IMethodDeclaration, ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration, IVBElement, JetBrains.MelbeTra.Psi.IDeclaration, JetBrains.MelbeTra.Psi.IElement
    {
        ITypeParameterDeclaration[] TypeParameterDeclarations { get; }
        ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
        ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
        void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param);
    }
}
