using JetBrains.MelbeTra.VSIP.Parsing.References;
using JetBrains.MelbeTra.Psi.Impl.Reflection2;
using JetBrains.MelbeTra.Psi.Modifiers;
using JetBrains.MelbeTra.Psi.Parsing.References;
using JetBrains.MelbeTra.Psi.Parsing;
using JetBrains.MelbeTra.Psi.Tree;
using TokenNodeType = Psi.Tree.CSharpTokenType;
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
