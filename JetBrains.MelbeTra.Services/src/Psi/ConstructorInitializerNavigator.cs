using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Walks from an argument up to the constructor initializer whose argument list holds it.
    /// </summary>
    public sealed class ConstructorInitializerNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IArgument"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IConstructorInitializer"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IConstructorInitializer"/>.
    	/// </remarks>
        public static IConstructorInitializer GetByArgument(IArgument param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The argument must be in an argument list, and that list must fill the initializer's
            // SIGNATURE slot. Arguments of calls nested inside an argument fail here, because
            // their list belongs to the nested call instead.
            if (el.parent is Psi.Impl.Tree.ArgumentListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGUMENT) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.ConstructorInitializerStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.SIGNATURE) return null;
                el = el.parent;
            }else return null;
            return (IConstructorInitializer) el;            
        } // end of GetByArgument(IArgument param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ConstructorInitializerNavigator()
        {
        } // end of ConstructorInitializerNavigator.ConstructorInitializerNavigator()
                
    } // end of class ConstructorInitializerNavigator
} // end of namespace Psi
