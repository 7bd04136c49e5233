using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Tries each declaration kind that has parameters, and returns the first navigator result that
    /// is not null.
    /// </summary>
    public sealed class DeclarationWithParametersNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There are  some possiblites when parent element is <see cref="IDeclaration"/>:
    	/// <see cref="IConstructorDeclaration"/>, 
    	/// <see cref="IMethodDeclaration"/>, 
    	/// <see cref="IDelegateDeclaration"/>, 
    	/// <see cref="IIndexerDeclaration"/> or 
    	/// <see cref="IOperatorDeclaration"/>.
    	/// </remarks>
        public static IDeclaration GetByAttribute(IAttribute param)
        {
            // The order matters only if more than one navigator could match. Each one checks a
            // distinct stub type for the parent, so at most one succeeds.
            IDeclaration declaration = null;
            // A null input makes every navigator return null, so the result is null.
            declaration = ConstructorDeclarationNavigator.GetByAttribute((IAttribute) param);
            if (declaration != null) return declaration;
            declaration = MethodDeclarationNavigator.GetByAttribute((IAttribute) param);
            if (declaration != null) return declaration;
            declaration = DelegateDeclarationNavigator.GetByAttribute((IAttribute) param);
            if (declaration != null) return declaration;
            declaration = IndexerDeclarationNavigator.GetByAttribute((IAttribute) param);
            if (declaration != null) return declaration;
            declaration = OperatorDeclarationNavigator.GetByAttribute((IAttribute) param);
            // If no kind matches, declaration is still null when it reaches the final return.
            if (declaration != null) return declaration;
            return declaration;
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IParameterDeclaration"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There are  some possiblites when parent element is <see cref="IDeclaration"/>:
        /// <see cref="IConstructorDeclaration"/>, 
        /// <see cref="IMethodDeclaration"/>, 
        /// <see cref="IDelegateDeclaration"/>, 
        /// <see cref="IIndexerDeclaration"/> or 
        /// <see cref="IOperatorDeclaration"/>.
        /// </remarks>
        public static IDeclaration GetByParameterDeclaration(IParameterDeclaration param)
        {
            IDeclaration declaration = null;
            // The same first-match order as for attributes. Each navigator rejects parents of
            // other kinds.
            declaration = ConstructorDeclarationNavigator.GetByParameterDeclaration((IParameterDeclaration) param);
            if (declaration != null) return declaration;
            declaration = MethodDeclarationNavigator.GetByParameterDeclaration((IParameterDeclaration) param);
            if (declaration != null) return declaration;
            declaration = DelegateDeclarationNavigator.GetByParameterDeclaration((IParameterDeclaration) param);
            if (declaration != null) return declaration;
            declaration = IndexerDeclarationNavigator.GetByParameterDeclaration((IParameterDeclaration) param);
            if (declaration != null) return declaration;
            declaration = OperatorDeclarationNavigator.GetByParameterDeclaration((IParameterDeclaration) param);
            if (declaration != null) return declaration;
            return declaration;
        } // end of GetByParameterDeclaration(IParameterDeclaration param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private DeclarationWithParametersNavigator()
        {
        } // end of DeclarationWithParametersNavigator.DeclarationWithParametersNavigator()
                
    } // end of class DeclarationWithParametersNavigator
} // end of namespace Psi
