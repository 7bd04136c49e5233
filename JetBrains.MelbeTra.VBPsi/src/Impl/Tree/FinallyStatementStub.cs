/*
 * Represents a VB Finally section whose children are expected in this order: the Finally keyword,
 * one or more line terminators, then a block. GetChildRole gives each kind of child a role, and
 * the Block, FinallyKeyword and lineTerminator properties look children up by those roles.
 * SetBlock walks the children in the same order under a write lock and then inserts, replaces or
 * deletes the block.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class FinallyStatementStub : VBCompositeElement, IFinallyStatementNode, IFinallyStatement
    {
        // MelbeTra disable InconsistentNaming
        new public const short VB_KEYWORD = 20;

        /// <summary>
        /// The new modifier hides an inherited constant of the same name, so role lookups in this
        /// class use these values.
        /// </summary>
        new public const short LINE_TERMINATOR = 102;

        new public const short VB_BLOCK = 39;

        // MelbeTra restore InconsistentNaming

        internal FinallyStatementStub()
            : base(ElementType.FINALLY_STATEMENT)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitFinallyStatement(this);
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitFinallyStatementNode(this);
        }

        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.FINALLY_KEYWORD)
            {
                return VB_KEYWORD;
            }
            if (child.type == TokenType.LINE_TERMINATOR)
            {
                return LINE_TERMINATOR;
            }
            if (child.type == ElementType.BLOCK)
            {
                return VB_BLOCK;
            }
            return 0;
        }

        #region IFinallyStatementNode Implementation

        public IBlockNode Block
        {
            get { return (IBlockNode)FindChildByRole(VB_BLOCK); }
        }

        public ITokenNode FinallyKeyword
        {
            get { return (ITokenNode)FindChildByRole(VB_KEYWORD); }
        }

        /// <summary>
        /// Returns every child with the line-terminator role, since the keyword may be followed by
        /// several terminators, as the loop in SetBlock allows.
        /// </summary>
        public ITokenNode[] lineTerminator
        {
            get { return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
        }

        /// <summary>
        /// Returns the node now in the tree in the block slot. Null is returned when nothing was
        /// inserted, when the block was deleted, or when the node does not start with Finally.
        /// </summary>
        public virtual IBlockNode SetBlock(IBlockNode param)
        {
            IBlockNode result;
            // The lock is created from IsPhysical(), and the using block releases it on every
            // early return as well.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                // A null location makes GetNextFilteredChild start from the first child.
                TreeElement location = null;
                var oldElement = (TreeElement) GetNextFilteredChild(location);
                TreeElement anchor = null;
                oldElement = GetNextFilteredChild(location);
                // If the node is empty or its first child is not the Finally keyword, nothing is
                // changed and null is returned, because anchor is still null.
                if (oldElement == null)
                {
                    result = (IBlockNode) anchor;
                    return result;
                }
                else if (oldElement.type == TokenType.FINALLY_KEYWORD)
                {
                    location = oldElement;
                }
                else
                {
                    result = (IBlockNode) anchor;
                    return result;
                }
                oldElement = GetNextFilteredChild(location);
                if (oldElement != null && oldElement.type == TokenType.LINE_TERMINATOR)
                {
                    if (oldElement.type == TokenType.LINE_TERMINATOR)
                    {
                        // Moves location onto the last terminator in a row. For children [Finally,
                        // LT, LT, Block], location ends on the second LT.
                        while(true)
                        {
                            oldElement = GetNextFilteredChild(location);
                            if (oldElement == null || oldElement.type != TokenType.LINE_TERMINATOR)
                                break;
                            location = oldElement;
                        }
                    }
                }
                oldElement = GetNextFilteredChild(location);
                // No child follows the terminators, so a non-null block is appended after
                // location.
                if (oldElement == null)
                {
                    if (param == null)
                    {
                        result = null;
                        return result;
                    }
                    anchor = location = (TreeElement) ModificationUtil.AddChildAfter(this, location, param);
                }
                else if (oldElement.type == ElementType.BLOCK)
                {
                    // An existing block is swapped for the new one, and the inserted node becomes
                    // the result.
                    if (param != null)
                    {
                        anchor = location = (TreeElement) ModificationUtil.ReplaceChild(oldElement, param);
                    }
                    else
                    {
                        // Passing null removes the existing block, and anchor stays null, so the
                        // method returns null.
                        location = GetNextFilteredChild(oldElement);
                        ModificationUtil.DeleteChild(oldElement);
                    }
                }
                else
                {
                    // A child other than a block sits where the block belongs, so the new block is
                    // inserted in front of it.
                    if (param == null)
                    {
                        result = null;
                        return result;
                    }
                    anchor = (TreeElement) ModificationUtil.AddChildBefore(oldElement, param);
                    location = oldElement;
                }
                result = (IBlockNode) anchor;
            }
            return result;
        }

        #endregion

        public override string ToString()
        {
            return "IFinallyStatement";
        }
    }
}
