/*
 * Describes a module declaration that both owns type members and is a namespace member. It sorts
 * its members into seven typed arrays. Each array has an Add…Before method, an Add…After method
 * and a Remove… method. The add methods take the new member and an anchor member, and return the
 * member typed as that array's element. Functions and subs both use IMethodDeclaration as their
 * element type but are kept in separate arrays. The argument's type cannot tell them apart, so the
 * name of the method you call picks the array.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IModuleDeclaration : ITypeMemberOwnerDeclaration, INamespaceMemberDeclaration
    {
        IConstructorDeclaration[] ConstructorDeclarations { get; }
        IEventDeclaration[] EventDeclarations { get; }
        IMethodDeclaration[] FunctionDeclarations { get; }
        IOperatorDeclaration[] OperatorDeclarations { get; }
        IPropertyDeclaration[] PropertyDeclarations { get; }
        IMethodDeclaration[] SubDeclarations { get; }
        /// <summary>
        /// Nested type declarations are typed as namespace members, the same interface this module
        /// declaration implements, so a module declaration also fits this array.
        /// </summary>
        INamespaceMemberDeclaration[] TypeDeclarations { get; }

        /// <summary>
        /// The anchor has the same element type as the inserted declaration, so each position is
        /// given relative to a member of the same array.
        /// </summary>
        IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor);
        IMethodDeclaration AddFunctionDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
        IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor);
        IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor);
        IMethodDeclaration AddSubDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
        INamespaceMemberDeclaration AddTypeDeclarationBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor);
        IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor);
        IMethodDeclaration AddFunctionDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
        IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor);
        IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor);
        IMethodDeclaration AddSubDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
        INamespaceMemberDeclaration AddTypeDeclarationAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);

        void RemoveConstructorDeclaration(IConstructorDeclaration param);
        void RemoveEventDeclaration(IEventDeclaration param);
        void RemoveFunctionDeclaration(IMethodDeclaration param);
        void RemoveOperatorDeclaration(IOperatorDeclaration param);
        void RemovePropertyDeclaration(IPropertyDeclaration param);
        void RemoveSubDeclaration(IMethodDeclaration param);
        void RemoveTypeDeclaration(INamespaceMemberDeclaration param);
    }
}
