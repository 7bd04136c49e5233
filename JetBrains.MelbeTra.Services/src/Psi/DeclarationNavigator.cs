using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Declares no lookups and has no members beyond the private constructor.
    /// </summary>
    public sealed class DeclarationNavigator 
    {
        /// <summary>
        /// Private, so no instance can be created from outside.
        /// </summary>
        private DeclarationNavigator()
        {
        } // end of DeclarationNavigator.DeclarationNavigator()
                
    } // end of class DeclarationNavigator
} // end of namespace Psi
