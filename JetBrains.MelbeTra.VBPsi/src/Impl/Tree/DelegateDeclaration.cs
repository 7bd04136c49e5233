/*
 * Concrete VB delegate declaration node that routes its declared name, renaming and name-range
 * lookup through VBImplUtil, each one applied to its Name child.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class DelegateDeclaration : DelegateDeclarationStub, IResolveDeclaration
    {
        internal DelegateDeclaration(){}

        public override string DeclaredName { get { return VBImplUtil.DeclaredName(Name); }}

        public override void SetName(string name)
        {
            VBImplUtil.ReplaceIdentifier(Name, name);
        }

        public override TextRange GetNameRange()
        {
            return VBImplUtil.GetNameRange(Name);
        }  
    }
}
