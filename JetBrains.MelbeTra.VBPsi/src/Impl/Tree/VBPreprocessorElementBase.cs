/*
 * Abstract composite base that only passes the node type it is built with up to
 * VBCompositeElement.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal abstract class VBPreprocessorElementBase : VBCompositeElement
    {
        public VBPreprocessorElementBase(CompositeNodeType type) : base(type)
        {
        }
    }
}
