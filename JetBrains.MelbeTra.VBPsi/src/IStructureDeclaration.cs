/*
 * Declaration-level view of a Structure, reached through base interfaces for type members, member
 * owners, type declarations, namespace members and VB declarations. Its contents are grouped into
 * eight typed arrays. Each group has a matching trio of edits: insert before an anchor, insert
 * after an anchor, and remove. Functions and Subs share the IMethodDeclaration type, so the list a
 * method lands in is decided by which method is called, not by the value's type.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IStructureDeclaration : ITypeMemberDeclaration, ITypeMemberOwnerDeclaration, _ITypeMemberOwnerDeclaration, ITypeDeclaration, INamespaceMemberDeclaration, IVBDeclaration, _IVBDeclaration, IVBElement, JetBrains.MelbeTra.Psi.IDeclaration, JetBrains.MelbeTra.Psi.IElement
    {
        IConstructorDeclaration[] ConstructorDeclarations { get; }
        IEventDeclaration[] EventDeclarations { get; }
        /// <summary>
        /// Same element type as SubDeclarations; use the Function members for this list and the Sub
        /// members for the other.
        /// </summary>
        IMethodDeclaration[] FunctionDeclarations { get; }
        IOperatorDeclaration[] OperatorDeclarations { get; }
        IPropertyDeclaration[] PropertyDeclarations { get; }
        IMethodDeclaration[] SubDeclarations { get; }
        /// <summary>
        /// Nested types are typed as INamespaceMemberDeclaration, the same type used for
        /// declarations that sit in a namespace.
        /// </summary>
        INamespaceMemberDeclaration[] TypeDeclarations { get; }
        /// <summary>
        /// Type parameters can be edited one by one here, while IStructureDeclarationNode exposes
        /// them only through a single TypeParameterList node with a setter.
        /// </summary>
        ITypeParameterDeclaration[] TypeParameterDeclarations { get; }
        /// <summary>
        /// Each Add...Before method takes the new declaration and an anchor from the same group,
        /// and returns a declaration of that group's type.
        /// </summary>
        IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor);
        IMethodDeclaration AddFunctionDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
        IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor);
        IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor);
        IMethodDeclaration AddSubDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
        INamespaceMemberDeclaration AddTypeDeclarationBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
        /// <summary>
        /// The After forms mirror the Before forms group for group, with the same parameter and
        /// return types.
        /// </summary>
        IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor);
        IMethodDeclaration AddFunctionDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
        IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor);
        IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor);
        IMethodDeclaration AddSubDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
        INamespaceMemberDeclaration AddTypeDeclarationAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
        /// <summary>
        /// Removal takes only the declaration to drop, so callers must first get it from the
        /// matching array.
        /// </summary>
        void RemoveConstructorDeclaration(IConstructorDeclaration param);
        void RemoveEventDeclaration(IEventDeclaration param);
        void RemoveFunctionDeclaration(IMethodDeclaration param);
        void RemoveOperatorDeclaration(IOperatorDeclaration param);
        void RemovePropertyDeclaration(IPropertyDeclaration param);
        void RemoveSubDeclaration(IMethodDeclaration param);
        void RemoveTypeDeclaration(INamespaceMemberDeclaration param);
        void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param);
    }
}
