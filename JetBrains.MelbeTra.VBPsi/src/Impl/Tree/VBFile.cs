/*
 * Routes both visitor kinds to their file-specific visit methods; children, roles and accessors
 * come from VBFileStub.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class VBFile : VBFileStub, IVBFileNode, IVBFile
    {
        public void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitVBFileNode(this);
        }

        public void Accept(ElementVisitor visitor)
        {
            visitor.VisitVBFile(this);
        }
	}
}
