/*
 * Supplies a VB property declaration's name behaviour by handing its Name child to VBImplUtil:
 * DeclaredName reads the declared name through it, SetName replaces the identifier under it, and
 * GetNameRange reports its text range, so all three work on that one child.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class PropertyDeclaration : JetBrains.MelbeTra.VB.Psi.Impl.Tree.PropertyDeclarationStub, IResolveDeclaration
    {
        internal PropertyDeclaration()
        {
        }
        public override string DeclaredName { get { return VBImplUtil.DeclaredName(Name); } }
        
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
