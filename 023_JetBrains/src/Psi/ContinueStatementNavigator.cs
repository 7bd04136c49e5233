using JetBrains.MelbeTra.VSIP.Parsing.References;
using Psi.Impl.Reflection2;
using Psi.Modifiers;
using Psi.Parsing.References;
using Psi.Parsing;
using Psi.Tree;
using TokenNodeType = Psi.Tree.CSharpTokenType;
namespace Psi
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
