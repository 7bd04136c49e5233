using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Declares no lookups and has no members beyond the private constructor.
    /// </summary>
    public sealed class ContinueStatementNavigator 
    {
        /// <summary>
        /// Private, so no instance can be created from outside.
        /// </summary>
        private ContinueStatementNavigator()
        {
        } // end of ContinueStatementNavigator.ContinueStatementNavigator()
                
    } // end of class ContinueStatementNavigator
} // end of namespace Psi
