/*
 * Computes the full name of a VB namespace declaration node, and routes renaming and name-range
 * queries to its identifier child through VBImplUtil. DeclaredName reads the optional
 * qualification child, walks its qualifier chain, and appends the node's own identifier last.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class NamespaceDeclaration : NamespaceDeclarationStub, IResolveDeclaration
    {
        #region IName Members

        public override string DeclaredName
        {
            get {
                string namespaceName = string.Empty;
                IOwnerQualificationNode namespaceQualification = NamespaceQualification;
                if (namespaceQualification != null)
                {
                    // The walk starts at the qualification's own Qualifier and follows
                    // QualifierInternal, so parts arrive last-to-first. Each part is combined in
                    // front of what has been collected so far. For example, a chain B then A
                    // yields A before B, and then the declared identifier is added at the end.
                    for (IReferenceNameNode refName = namespaceQualification.Qualifier; refName != null; refName = ((ReferenceNameStub)refName).QualifierInternal)
                    {
                        namespaceName = StringUtil.Combine(VBImplUtil.DeclaredName(refName.NameIdentifier), namespaceName);
                    }
                }
                return StringUtil.Combine(namespaceName, VBImplUtil.DeclaredName(Name));
            }
        }

        public override void SetName(string name)
        {
            VBImplUtil.ReplaceIdentifier(Name, name);
        }

        public override TextRange GetNameRange()
        {
            return VBImplUtil.GetNameRange(Name);
        }

        #endregion
    }
}
