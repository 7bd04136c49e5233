using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Walks from a local constant or variable declaration up to the declaration statement that
    /// holds it.
    /// </summary>
    public sealed class DeclarationStatementNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="ILocalConstantDeclaration"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IDeclarationStatement"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IDeclarationStatement"/>.
    	/// </remarks>
        public static IDeclarationStatement GetByConstantDeclaration(ILocalConstantDeclaration param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // A local constant sits inside a multiple-constant group, and that group fills the
            // statement slot of the declaration statement. Both levels must match.
            if (el.parent is Psi.Impl.Tree.MultipleLocalConstantDeclarationStub)
            {
                // Several locals declared together share the same group, so each of them maps to
                // the same statement.
                if (el.parent.GetChildRole(el) != Psi.Impl.Tree.MultipleLocalConstantDeclarationStub.DECLARATOR) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.DeclarationStatementStub)
            {
                if (el.parent.GetChildRole(el) != Psi.Impl.Tree.DeclarationStatementStub.DECL) return null;
                el = el.parent;
            }else return null;
            return (IDeclarationStatement) el;            
        } // end of GetByConstantDeclaration(ILocalConstantDeclaration param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="ILocalVariableDeclaration"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IDeclarationStatement"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IDeclarationStatement"/>.
        /// </remarks>
        public static IDeclarationStatement GetByVariableDeclaration(ILocalVariableDeclaration param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The same two-level check as for constants, but through the multiple-variable group
            // and its variable declaration role.
            if (el.parent is Psi.Impl.Tree.MultipleLocalVariableDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != Psi.Impl.Tree.MultipleLocalVariableDeclarationStub.DECLARATOR) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.DeclarationStatementStub)
            {
                if (el.parent.GetChildRole(el) != Psi.Impl.Tree.DeclarationStatementStub.DECL) return null;
                el = el.parent;
            }else return null;
            return (IDeclarationStatement) el;            
        } // end of GetByVariableDeclaration(ILocalVariableDeclaration param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private DeclarationStatementNavigator()
        {
        } // end of DeclarationStatementNavigator.DeclarationStatementNavigator()
                
    } // end of class DeclarationStatementNavigator
} // end of namespace Psi
