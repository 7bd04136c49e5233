/*
 * Represents a node whose only recognised child is the token with code 107, which it exposes
 * through Sign under the ASTERISK role. It accepts only the tree-node visitor.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal class UnsafeCodePointerStub : CompositeElement, IUnsafeCodePointerNode
    {
        public const ChildRole ASTERISK = (ChildRole) 35;

        internal UnsafeCodePointerStub() : base (276)
        {
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitUnsafeCodePointerNode(this);
        }

        /// <summary>
        /// Only a child with code 107 gets a role; any other child gets NONE. Sign returns null
        /// when no such child is present.
        /// </summary>
        public override ChildRole GetChildRole(TreeElement child)
        {
            switch (child.type)
            {
                case ((short) 107):
                    {
                        return ASTERISK;
                    }
            }
            return ChildRole.NONE;
        }


        public ITokenNode Sign
        {
            get { return ((ITokenNode) (FindChildByRole( ASTERISK ))); }
        }

        public override string ToString()
        {
            return "IUnsafeCodePointer";
        }
    }
}
