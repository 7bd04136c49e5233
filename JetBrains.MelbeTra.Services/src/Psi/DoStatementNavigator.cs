using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Finds the do statement that owns a body or condition held as a direct child.
    /// </summary>
    public sealed class DoStatementNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IStatement"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IDoStatement"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IDoStatement"/>.
    	/// </remarks>
        public static IDoStatement GetByBody(IStatement param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The role check separates the body from the condition. Both are direct children of
            // the same stub.
            if (el.parent is Psi.Impl.Tree.DoStatementStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BODY) return null;
                el = el.parent;
            }else return null;
            return (IDoStatement) el;            
        } // end of GetByBody(IStatement param)
        
        	/// <summary>
        	/// Converts <see cref="this"/> element to its corresponding parent element 
        	/// assuming <see cref="this"/> is a <see cref="IExpression"/> element.
        	/// </summary>
        	/// <returns>
        	/// Parent element or <c>null</c> if parent other than <see cref="IDoStatement"/> found.
        	/// </returns>
        	/// <remarks>
        	/// There is only one possiblity when parent element is <see cref="IDoStatement"/>.
        	/// </remarks>
        public static IDoStatement GetByCondition(IExpression param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // Only the expression in the condition slot matches. An expression inside the body
            // fails, because its parent is a different node.
            if (el.parent is Psi.Impl.Tree.DoStatementStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITION) return null;
                el = el.parent;
            }else return null;
            return (IDoStatement) el;            
        } // end of GetByCondition(IExpression param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private DoStatementNavigator()
        {
        } // end of DoStatementNavigator.DoStatementNavigator()
                
    } // end of class DoStatementNavigator
} // end of namespace Psi
