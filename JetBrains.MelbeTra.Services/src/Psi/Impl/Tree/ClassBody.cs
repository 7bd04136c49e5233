/*
 * Serves as the resolve scope for a type's body, adding the enclosing type's declarations and type
 * parameters to a symbol table at a given level. The position of an element within the body does
 * not change what is added.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using Tree;
    using Impl.Resolve;
    using JetBrains.MelbeTra.Parsing;
    using Util;
    using JetBrains.MelbeTra.Util;

    internal class ClassBody : ClassBodyStub, IScope
    {
        #region IClassBodyNode Members

        /// <summary>
        /// Parent must be an ITypeElement, since the casts throw otherwise; declarations and type
        /// parameters are added at the same level.
        /// </summary>
        public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
        {
            ResolveUtil.AddDeclarations(table, (ITypeElement)Parent, this, level);
            // The type parameters of a generic type (C# 2.0) are types in its body.
            foreach (ITypeParameter typeParameter in ((ITypeElement)Parent).TypeParameters)
                table.AddSymbol(typeParameter, this, level);
        }

        /// <summary>
        /// Adds nothing; all symbols of this scope come from AddGlobalDeclarations.
        /// </summary>
        public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
        {
        }

        public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
        {
        }

        #endregion

    }
}
