using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// Common base for VB file roots, passing the node type on to FileElementBase.
    /// </summary>
    internal abstract class VBFileElement : FileElementBase
    {
        public VBFileElement(CompositeNodeType elementType) : base(elementType)
        {
        }
    }
}
