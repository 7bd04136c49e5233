/*
 * Represents a statement made of a keyword token (code 82) followed by a block body (code 179).
 * GetChildRole maps these codes to roles, and the Body and UnsafeKeyword getters find the children
 * by role. SetBody checks for the keyword first and then inserts, replaces or deletes the block
 * after it, inside a WriteLockCookie created with IsPhysical().
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal class UnsafeCodeUnsafeStatementStub
        : StatementBase, IUnsafeCodeUnsafeStatementNode, IUnsafeCodeUnsafeStatement
    {
        public const ChildRole KEYWORD = (ChildRole) 35;
        public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

        internal UnsafeCodeUnsafeStatementStub() : base ((short) 281)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            // No cast is needed because this class itself implements IUnsafeCodeUnsafeStatement.
            visitor.VisitUnsafeCodeUnsafeStatement(this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitUnsafeCodeUnsafeStatementNode(this);
        }

        public override ChildRole GetChildRole(TreeElement child)
        {
            // A child with any code other than 82 or 179 gets NONE, so neither getter returns it.
            switch (child.type)
            {
                case ((short) 82):
                    {
                        return KEYWORD;
                    }
                case ((short)179):
                    {
                        return ChildRole.CSHARP_BODY;
                    }
            }
            return ChildRole.NONE;
        }

        public IBlock Body
        {
            get { return ((IBlock) (FindChildByRole( ChildRole.CSHARP_BODY) )); }
        }

        public ITokenNode UnsafeKeyword
        {
            get { return ((ITokenNode) (FindChildByRole( KEYWORD ))); }
        }

        /// <summary>
        /// Returns null without editing when the children are empty or do not start with the
        /// keyword. It returns the inserted or replacing block, or null after a deletion.
        /// </summary>
        public virtual IBlock SetBody(IBlock param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    return (IBlock) firstChild;
                }

                if (firstChild_.type == ((short) 82) /*LanguageImplConstants.KeywordsConstants.UNSAFE_KEYWORD*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IBlock) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // Only the keyword is present, so param is appended after it.
                    return (IBlock) (firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param));
                }
                else
                {
                    if (firstChild_.type == ((short) 179) /*LanguageImplConstants.CompositeConstants.BLOCK*/)
                    {
                        if (param != null)
                        {
                            // Example: for [unsafe 82, block 179], a non-null param replaces the
                            // block and is returned.
                            return (IBlock) (firstChild = (TreeElement)ModifyUtil.ReplaceChild(firstChild_, (ITreeNode) param));
                        }
                        else
                        {
                            // A null param deletes the existing body and returns null, leaving
                            // only the keyword.
                            anchor = GetNextFilteredChild(firstChild_);
                            ModifyUtil.DeleteChild(firstChild_);
                        }
                    }
                    else
                    {
                        // The child after the keyword is not a block, so param is inserted before
                        // it and that child stays in place.
                        firstChild = (TreeElement)ModifyUtil.AddChildBefore(firstChild_, (ITreeNode) param);
                        anchor = firstChild_;
                    }
                }
                return (IBlock) firstChild;
            }
        }

        public override string ToString()
        {
            return "IUnsafeCodeUnsafeStatement";
        }
    }
}
