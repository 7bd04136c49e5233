/*
 * Concrete VB enum declaration node: the declared name, renaming and name range all go through
 * VBImplUtil, applied to the Name identifier that the stub finds by its VB_NAME role.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class EnumDeclaration : EnumDeclarationStub, IResolveDeclaration
    {
        internal EnumDeclaration(){}

        public override string DeclaredName { get { return VBImplUtil.DeclaredName(Name); }}

        public override void SetName(string name)
        {
            VBImplUtil.ReplaceIdentifier(Name, name);
        }

        public override TextRange GetNameRange()
        {
            return VBImplUtil.GetNameRange(Name);
        }
        
        /// <summary>
        /// Member declarations are gathered by VBImplUtil from this whole node, not read from the
        /// stub's MEMBER_DECLARATION role.
        /// </summary>
        public override ITypeMemberDeclaration[] MemberDeclarations
        {
            get
            {
                return VBImplUtil.GetTypeMemberDeclarations(this);
            }
        }
    }
}
