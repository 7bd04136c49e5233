using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Finds the element access expression from its operand or from one of its index arguments.
    /// </summary>
    public sealed class ElementAccessExpressionNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IArgument"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IElementAccessExpression"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IElementAccessExpression"/>.
    	/// </remarks>
        public static IElementAccessExpression GetByArgument(IArgument param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The argument must be in an argument list that fills the indexer-arguments slot.
            // Arguments of an ordinary call nested in the index therefore do not match.
            if (el.parent is Psi.Impl.Tree.ArgumentListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGUMENT) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.ElementAccessExpressionStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_INDEXER_ARGUMENTS) return null;
                el = el.parent;
            }else return null;
            return (IElementAccessExpression) el;            
        } // end of GetByArgument(IArgument param)
        
        	/// <summary>
        	/// Converts <see cref="this"/> element to its corresponding parent element 
        	/// assuming <see cref="this"/> is a <see cref="IExpression"/> element.
        	/// </summary>
        	/// <returns>
        	/// Parent element or <c>null</c> if parent other than <see cref="IElementAccessExpression"/> found.
        	/// </returns>
        	/// <remarks>
        	/// There is only one possiblity when parent element is <see cref="IElementAccessExpression"/>.
        	/// </remarks>
        public static IElementAccessExpression GetByOperand(IExpression param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The operand is the expression being indexed. For "a[i]" that is "a", while "i" is
            // reached through GetByArgument.
            if (el.parent is Psi.Impl.Tree.ElementAccessExpressionStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.OPERAND) return null;
                el = el.parent;
            }else return null;
            return (IElementAccessExpression) el;            
        } // end of GetByOperand(IExpression param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ElementAccessExpressionNavigator()
        {
        } // end of ElementAccessExpressionNavigator.ElementAccessExpressionNavigator()
                
    } // end of class ElementAccessExpressionNavigator
} // end of namespace Psi
