/*
 * Defines the abstract view of an interface declaration, which is both a member of an enclosing
 * type and an owner of members itself. It exposes eight ordered arrays: constructors, events,
 * functions, operators, properties, subs, nested type declarations and type parameters. Each array
 * is edited the same way. A method taking the new element and an anchor from that array adds it,
 * in Before and After forms, and a Remove method takes the element out.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInterfaceDeclaration : ITypeMemberDeclaration, ITypeMemberOwnerDeclaration
  {
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration[] ConstructorDeclarations{get;}
    new JetBrains.MelbeTra.VB.Psi.IEventDeclaration[] EventDeclarations{get;}
    /// <summary>
    /// FunctionDeclarations and SubDeclarations share the element type IMethodDeclaration. The
    /// array an element sits in, not its static type, separates the two kinds.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration[] FunctionDeclarations{get;}
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration[] OperatorDeclarations{get;}
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration[] PropertyDeclarations{get;}
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration[] SubDeclarations{get;}
    /// <summary>
    /// Nested type declarations are typed INamespaceMemberDeclaration rather than a type-member
    /// kind.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration[] TypeDeclarations{get;}
    /// <summary>
    /// Type parameters sit in their own array here, whereas IInterfaceDeclarationNode keeps them
    /// inside a single ITypeParameterListNode child.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration[] TypeParameterDeclarations{get;}

    /// <summary>
    /// Each Before method takes the element to add and an anchor already in the matching array, and
    /// it returns the added element's type. The function and sub forms both accept any
    /// IMethodDeclaration.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration AddConstructorDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IEventDeclaration AddEventDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param, JetBrains.MelbeTra.VB.Psi.IEventDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddFunctionDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration AddOperatorDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration AddPropertyDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddSubDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration AddTypeDeclarationBefore(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration anchor);
    /// <summary>
    /// The same method with the same signature appears on IFunctionDeclaration, so interfaces and
    /// functions edit their type parameters alike.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationBefore(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor);
    /// <summary>
    /// The After methods mirror the Before ones one for one, eight methods for eight arrays.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration AddConstructorDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IEventDeclaration AddEventDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param, JetBrains.MelbeTra.VB.Psi.IEventDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddFunctionDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration AddOperatorDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration AddPropertyDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddSubDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration AddTypeDeclarationAfter(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration anchor);
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationAfter(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor);
    /// <summary>
    /// The Remove methods take the element itself rather than an index and return nothing, again
    /// one per array.
    /// </summary>
    new void RemoveConstructorDeclaration(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param);
    new void RemoveEventDeclaration(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param);
    new void RemoveFunctionDeclaration(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param);
    new void RemoveOperatorDeclaration(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param);
    new void RemovePropertyDeclaration(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param);
    new void RemoveSubDeclaration(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param);
    new void RemoveTypeDeclaration(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param);
    new void RemoveTypeParameterDeclaration(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param);
  }
}
