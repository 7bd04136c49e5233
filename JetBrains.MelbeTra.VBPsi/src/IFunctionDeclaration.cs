/*
 * Defines an abstract function declaration, extending IMethodDeclaration with its generic type
 * parameter declarations.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IFunctionDeclaration : IMethodDeclaration
  {
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration[] TypeParameterDeclarations{get;}

    /// <summary>
    /// Type parameters form an ordered array. It is edited by passing a new declaration with an
    /// anchor already in the array, in Before and After forms, or by removing one; each add returns
    /// an ITypeParameterDeclaration.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationBefore(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationAfter(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor);
    new void RemoveTypeParameterDeclaration(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param);
  }
}
