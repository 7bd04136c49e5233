/*
 * Inserts, replaces and deletes nodes in a syntax tree while keeping layout and resolved
 * references intact. Each insert or replace works on a copy of the given node. CreateCopyInternal
 * makes the copy, and a ReferenceCodec records what the original's references resolve to. The tree
 * change is then applied, whitespace and indentation around the new nodes are repaired through
 * CodeFormatter, and only after that are the copy's references rebound. Deletion widens the
 * removed range over nearby whitespace and reformats the gap, and the mutating entry points assert
 * write access when the target tree is physical.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl
{
    public sealed class ModifyUtil
    {
        private ModifyUtil() {}

        /// <summary>
        /// Reports whether a line break separates node from the preceding non-whitespace text. It
        /// walks back over whitespace siblings and returns true at the first newline, or false at
        /// the first non-whitespace sibling. If the siblings run out, it climbs to the parent and
        /// repeats; null, reached above the root, gives false. Example: siblings [x, " ", "\n",
        /// node] give true, while [x, " ", node] give false.
        /// </summary>
        private static bool HasNewLineBefore(ITreeNode node)
        {
            if (node == null)
            {
                return false;
            }

            ITreeNode prevSibling = node.PrevSibling;
            while (prevSibling != null && prevSibling is IWhitespaceNode)
            {
                IWhitespaceNode whitespaceNode = (IWhitespaceNode) prevSibling;
                if (whitespaceNode.IsNewLine)
                {
                	return true;
                }
                prevSibling = prevSibling.PrevSibling;
            }
            if (prevSibling != null)
            {
                return false;
            }
            return HasNewLineBefore(node.Parent);
        }

        /// <summary>
        /// Unlike HasNewLineBefore, this looks only at the nearest preceding sibling, climbing
        /// through parents while the node is a first child. It is true only when that sibling is
        /// whitespace that is not a newline; a newline, any other node, or running out at the root
        /// gives false.
        /// </summary>
        private static bool HasWhiteSpaceBefore(ITreeNode node)
        {
            if (node == null)
            {
                return false;
            }

	        ITreeNode treeNode = node.PrevSibling;
	        if (treeNode == null)
	        {
				return HasWhiteSpaceBefore(node.Parent);
	        }
            else
            {
                return treeNode is IWhitespaceNode && !((IWhitespaceNode)treeNode).IsNewLine;
            }
        }

        /// <summary>
        /// Mirror of HasNewLineBefore toward the right. It skips following whitespace siblings,
        /// returns true at a newline and false at other content, and climbs to the parent when the
        /// node is last among its siblings.
        /// </summary>
        private static bool HasNewLineAfter(ITreeNode node)
        {
            if (node == null)
            {
                return false;
            }

            ITreeNode nextSibling = node.NextSibling;
            while (nextSibling != null && nextSibling is IWhitespaceNode)
            {
                IWhitespaceNode whitespaceNode = (IWhitespaceNode) nextSibling;
                if (whitespaceNode.IsNewLine)
                {
                	return true;
                }
                nextSibling = nextSibling.NextSibling;
            }
            if (nextSibling != null)
            {
                return false;
            }
            return HasNewLineAfter(node.Parent);
        }

        /// <summary>
        /// Indents every sibling from nodeFirst through nodeLast, so the two must share a parent
        /// with nodeLast reachable from nodeFirst. With formatSurround it also reformats the join
        /// between the inserted nodes and the nearest formatting boundary that CodeFormatter finds
        /// on each side.
        /// </summary>
        private static void FormatInsertedNodes(ITreeNode nodeFirst, ITreeNode nodeLast, bool formatSurround)
        {
            // The newline text comes from the current code style settings, so inserted breaks
            // match the configured line ending.
            char[] newLine = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.NewLine.ToCharArray();

            if (formatSurround)
            {
                ITreeNode prev = CodeFormatter.FindFormattingRangeToLeft(nodeFirst);
                if (prev != null)
                {
                	// When the left boundary is a comment and nothing breaks the line before the
                	// new nodes, a newline leaf is added after the comment first, so the inserted
                	// code does not continue on the comment's line.
                	if (prev is ICommentNode && !HasNewLineBefore(nodeFirst))
                	{
                        TreeChangeUtil.AddChildAfter(prev, new ITreeNode[] { TreeElementFactory.CreateLeafElement((short) 2, newLine, 0, newLine.Length) });
                	}

                    CodeFormatter.Format(prev, nodeFirst, CodeFormatter.GENERATOR_PROFILE);
                }
            }

            // end is captured before the loop as the node after nodeLast, so the walk covers the
            // range inclusively.
            for (ITreeNode end = nodeLast.NextSibling, i = nodeFirst; i != end; i = i.NextSibling)
            {
                CodeFormatter.Indent(i);
            }

            if (formatSurround)
            {
                ITreeNode next = CodeFormatter.FindFormattingRangeToRight(nodeLast);
                if (next != null)
                {
                	// Same comment guard on the right: a newline leaf goes before a following
                	// comment that would otherwise share a line with nodeLast.
                	if (next is ICommentNode && !HasNewLineAfter(nodeLast))
                	{
                        TreeChangeUtil.AddChildBefore(next, new ITreeNode[] { TreeElementFactory.CreateLeafElement((short) 2, newLine, 0, newLine.Length) });
                	}

                    CodeFormatter.Format(nodeLast, next, CodeFormatter.GENERATOR_PROFILE);
                }
            }
        }

        /// <summary>
        /// Restores line layout for a copied range, where origin is the source range and
        /// nodeFirst/nodeLast are the copies. If the source began on its own line but the copy does
        /// not, a newline is added after the left formatting boundary, plus one space when the
        /// source had plain whitespace right before it. The right end gets the same treatment,
        /// driven by HasNewLineAfter, with the space added when the right boundary has plain
        /// whitespace before it. Full surround formatting runs last.
        /// </summary>
        private static void FormatInsertedRange(ITreeNode nodeFirst, ITreeNode nodeLast, TreeRange origin)
        {
            char[] newLine = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.NewLine.ToCharArray();
            if (!HasNewLineBefore(nodeFirst) && HasNewLineBefore(origin.First))
            {
                ITreeNode prev = CodeFormatter.FindFormattingRangeToLeft(nodeFirst);
                if (prev != null)
                {
                	LeafElement newLineElement = TreeElementFactory.CreateLeafElement((short) 2, newLine, 0, newLine.Length);
                    if (HasWhiteSpaceBefore(origin.First))
                    {
                        char[] space = new char[] { ' ' };
                        char[] indent = space;
                        TreeChangeUtil.AddChildAfter(prev, new ITreeNode[] { newLineElement, TreeElementFactory.CreateLeafElement((short) 1, indent, 0, indent.Length) });
                    }
                    else
                    {
                       TreeChangeUtil.AddChildAfter(prev, new ITreeNode[] { newLineElement });
                    }
                }
            }
            if (!HasNewLineAfter(nodeLast) && HasNewLineAfter(origin.Last))
            {
                ITreeNode next = CodeFormatter.FindFormattingRangeToRight(nodeLast);
                if (next != null)
                {
                	LeafElement newLineElement = TreeElementFactory.CreateLeafElement((short) 2, newLine, 0, newLine.Length);
                    if (HasWhiteSpaceBefore(next))
                    {
                        char[] space = new char[] { ' ' };
                        char[] indent = space;
                        TreeChangeUtil.AddChildBefore(next, new ITreeNode[] { newLineElement, TreeElementFactory.CreateLeafElement((short) 1, indent, 0, indent.Length) });
                    }
                    else
                    {
                       TreeChangeUtil.AddChildBefore(next, new ITreeNode[] { newLineElement });
                    }
                }
            }
            FormatInsertedNodes(nodeFirst, nodeLast, true);
        }

        /// <summary>
        /// Adds a copy of child under root through TreeChangeUtil.AddChild and returns that copy,
        /// not child. References in the copy are recorded before insertion and rebound only once
        /// the copy is in the tree and formatted, so they resolve in their new surroundings.
        /// </summary>
        public static ITreeNode AddChild(ITreeNode root, ITreeNode child)
        {
            if (root.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            // The copy is made for the target's manager, so a child with no manager is wrapped in
            // a dummy holder there first.
            ITreeNode clone = CreateCopyInternal(root.GetManager(), child);

            // The codec must be built before the tree changes, because its constructor maps
            // declarations in child to their counterparts in the copy.
            var rc = new ReferenceCodec(child, clone);
            rc.Encode();

            TreeChangeUtil.AddChild(root, new[] { clone });
            FormatInsertedNodes(clone, clone, true);

            rc.Decode();
            return clone;
        }

        /// <summary>
        /// Inserts a copy of child right after anchor, in the same copy, encode, insert, format,
        /// decode order as AddChild.
        /// </summary>
        public static ITreeNode AddChildAfter(ITreeNode anchor, ITreeNode child)
        {
            if (anchor.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            ITreeNode clone = CreateCopyInternal(anchor.GetManager(), child);

            var rc = new ReferenceCodec(child, clone);
            rc.Encode();

            TreeChangeUtil.AddChildAfter(anchor, new[] { clone });
            FormatInsertedNodes(clone, clone, true);

            rc.Decode();
            return clone;
        }

        /// <summary>
        /// Copies the siblings from range.First to range.Last one at a time and returns the range
        /// of copies. An empty range is returned untouched, without the write-access check.
        /// </summary>
        public static TreeRange AddChildRangeAfter(ITreeNode anchor, TreeRange range)
        {
            if (range.IsEmpty)
            {
                return range;
            }

            if (anchor.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            ITreeNode first = null;
            ITreeNode last = null;
            for (ITreeNode end = range.Last.NextSibling, i = range.First; i != end; i = i.NextSibling)
            {
                ITreeNode clone = CreateCopyInternal(anchor.GetManager(), i);

                // Each node gets its own codec, and its references are rebound right after its own
                // insertion, before the range as a whole is formatted.
                var rc = new ReferenceCodec(i, clone);
                rc.Encode();

                TreeChangeUtil.AddChildAfter(anchor, new[] { clone });
                rc.Decode();

                // Moving anchor to the newest copy keeps source order: copying A, B, C after
                // anchor yields anchor, A, B, C.
                anchor = clone;
                if (i == range.First)
                {
                    first = clone;
                }
                if (i == range.Last)
                {
                    last = clone;
                }
            }
            // first and last were set on the iterations that copied range.First and range.Last.
            FormatInsertedRange(first, last, range);
            return new TreeRange(first, last);
        }

        /// <summary>
        /// Inserts a copy of child right before anchor and returns the copy.
        /// </summary>
        public static ITreeNode AddChildBefore(ITreeNode anchor, ITreeNode child)
        {
            if (anchor.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            ITreeNode clone = CreateCopyInternal(anchor.GetManager(), child);

            var rc = new ReferenceCodec(child, clone);
            rc.Encode();

            TreeChangeUtil.AddChildBefore(anchor, new[] { clone });
            FormatInsertedNodes(clone, clone, true);

            rc.Decode();
            return clone;
        }

        /// <summary>
        /// Copies the range walking backward from range.Last, inserting each copy before the
        /// previous one. For A, B, C this places C before anchor, then B before C, then A before B,
        /// giving A, B, C, anchor.
        /// </summary>
        public static TreeRange AddChildRangeBefore(ITreeNode anchor, TreeRange range)
        {
            if (range.IsEmpty)
            {
                return range;
            }

            if (anchor.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            ITreeNode first = null;
            ITreeNode last = null;
            // The loop's stop node is the sibling before range.First, captured up front.
            for (ITreeNode end = range.First.PrevSibling, i = range.Last; i != end; i = i.PrevSibling)
            {
                ITreeNode clone = CreateCopyInternal(anchor.GetManager(), i);

                var rc = new ReferenceCodec(i, clone);
                rc.Encode();

                TreeChangeUtil.AddChildBefore(anchor, new[] { clone });

                rc.Decode();

                anchor = clone;
                if (i == range.First)
                {
                    first = clone;
                }
                if (i == range.Last)
                {
                    last = clone;
                }
            }
            FormatInsertedRange(first, last, range);
            return new TreeRange(first, last);
        }

        /// <summary>
        /// Replaces oldChild with a copy of newChild and returns the copy. Surround formatting runs
        /// only when exactly one of the two is a block node; otherwise only the copy is indented.
        /// Token separation at both edges is then checked directly.
        /// </summary>
        public static ITreeNode ReplaceChild(ITreeNode oldChild, ITreeNode newChild)
        {
            if (oldChild.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            ITreeNode clone = CreateCopyInternal(oldChild.GetManager(), newChild);

            var rc = new ReferenceCodec(newChild, clone);
            rc.Encode();

            TreeChangeUtil.ReplaceChildRange(oldChild, oldChild, new[] { clone });

            bool formatSurround = false;
            if (oldChild is IBlockNode && !(newChild is IBlockNode) ||
                newChild is IBlockNode && !(oldChild is IBlockNode))
            {
                formatSurround = true;
            }

            FormatInsertedNodes(clone, clone, formatSurround);

            // Check if space should be inserted.
            ITreeNode currentNode = clone;
            // Descends to the copy's leftmost leaf. If that leaf is a token, TokenUtil supplies
            // the separator needed after the preceding token, and a non-empty one is inserted so
            // the two tokens do not run together.
            while (currentNode.FirstChild != null)
            {
                currentNode = currentNode.FirstChild;
            }

            if (currentNode is ITokenNode)
            {
                ITokenNode tokenNode = (ITokenNode) currentNode;

                ITokenNode prevToken = tokenNode.GetPrevToken();
                if (prevToken != null)
                {
                    string separator = Lexing.TokenUtil.GetSeparatorBetween(prevToken.GetTokenType(), tokenNode.GetTokenType());
                    if (separator != "")
                    {
                        CodeFormatter.AddSpaceBetween(prevToken, tokenNode, separator);
                    }
                }
            }

            currentNode = clone;
            // Same check at the right edge: the copy's rightmost leaf against the token that
            // follows it.
            while (currentNode.LastChild != null)
            {
                currentNode = currentNode.LastChild;
            }
            if (currentNode is ITokenNode)
            {
                ITokenNode tokenNode = (ITokenNode) currentNode;

                ITokenNode nextToken = tokenNode.GetNextToken();
                if (nextToken != null )
                {
                    string separator = Lexing.TokenUtil.GetSeparatorBetween(tokenNode.GetTokenType(), nextToken.GetTokenType());
                    if (separator != "")
                    {
                        CodeFormatter.AddSpaceBetween(tokenNode, nextToken, separator);
                    }
                }
            }

            // Decode runs last, after formatting and separator insertion, so rebinding sees the
            // final tree.
            rc.Decode();
            return clone;
        }

        /// <summary>
        /// Removes the sibling run from range.First to range.Last together with some adjacent
        /// whitespace, then reformats. Both ends must share a parent, which is asserted, and an
        /// empty range is a no-op.
        /// </summary>
        public static void DeleteChildRange(TreeRange range)
        {
            if (range.IsEmpty)
            {
                return;
            }

            if (range.First.ToElement().IsPhysical())
            {
                Shell.Shell.Instance.AssertWriteAccessAllowed();
            }

            Logger.Assert(range.First.Parent == range.Last.Parent);

            ITreeNode first = range.First;
            ITreeNode last = range.Last;
            ITreeNode parent = first.Parent;

            // Formatting boundaries are found before deletion, while first and last are still in
            // the tree.
            ITreeNode formatBefore = Psi.CodeStyle.CodeFormatter.FindFormattingRangeToLeft(first);
            ITreeNode formatAfter = Psi.CodeStyle.CodeFormatter.FindFormattingRangeToRight(last);

            // A range that starts its parent's children takes the following whitespace with it;
            // one that ends them takes the preceding whitespace instead.
            if (first.PrevSibling == null)
            {
                while (last.NextSibling != null && last.NextSibling is IWhitespaceNode)
                {
                    last = last.NextSibling;
                }
            }
            else if (last.NextSibling == null)
            {
                while (first.PrevSibling != null && first.PrevSibling is IWhitespaceNode)
                {
                    first = first.PrevSibling;
                }
            }
            else
            {
                // Inside a parent, the whitespace runs on both sides are measured by counting
                // newline nodes. Only when both sides contain a newline is one run removed: the
                // left if it has no more newlines than the right, otherwise the right. Example:
                // left 1 and right 2 removes the left run; left 2 and right 1 removes the right.
                // If either side has no newline, no whitespace is removed.
                int prevStrokes = 0;
                ITreeNode leftWhitespace = first;
                while (leftWhitespace.PrevSibling != null && leftWhitespace.PrevSibling is IWhitespaceNode)
                {
                    leftWhitespace = leftWhitespace.PrevSibling;
                    if (((IWhitespaceNode) leftWhitespace).IsNewLine)
                    {
                        prevStrokes++;
                    }
                }
                
                int nextStrokes = 0;
                ITreeNode rightWhitespace = last;
                while (rightWhitespace.NextSibling != null && rightWhitespace.NextSibling is IWhitespaceNode)
                {
                    rightWhitespace = rightWhitespace.NextSibling;
                    if (((IWhitespaceNode) rightWhitespace).IsNewLine)
                    {
                        nextStrokes++;
                    }
                }

                if (prevStrokes > 0 && nextStrokes > 0)
                {
                    if (prevStrokes <= nextStrokes)
                    {
                        first = leftWhitespace;
                    }
                    else
                    {
                        last = rightWhitespace;
                    }
                }
            }

            TreeChangeUtil.DeleteChildRange(first, last);
            // With no boundary on either side, the whole parent is reformatted; otherwise the span
            // between the boundaries is.
            if (formatBefore == null && formatAfter == null)
            {
                CodeFormatter.Format(parent, CodeFormatter.GENERATOR_PROFILE);
            }
            else
            {
                CodeFormatter.Format(formatBefore, formatAfter, CodeFormatter.GENERATOR_PROFILE);
            }
        }

        /// <summary>
        /// A null anchor means insert at the start: through AddChild into an empty parent, or else
        /// before the first child. A non-null anchor must be a child of parent, which is asserted.
        /// </summary>
        public static ITreeNode AddChildAfter(ITreeNode parent, ITreeNode anchor, ITreeNode child)
        {
            Logger.Assert(anchor == null || anchor.Parent == parent);
            if (anchor == null)
            {
                if (parent.FirstChild == null)
                {
                    return AddChild(parent, child);
                }
                else
                {
                    return AddChildBefore(parent.FirstChild, child);
                }
            }
            else
            {
                return AddChildAfter(anchor, child);
            }
        }

        /// <summary>
        /// A null anchor falls back to AddChild on parent; otherwise the copy goes before anchor,
        /// which must be a child of parent.
        /// </summary>
        public static ITreeNode AddChildBefore(ITreeNode parent, ITreeNode anchor, ITreeNode child)
        {
            Logger.Assert(anchor == null || anchor.Parent == parent);
            if (anchor == null)
            {
                return AddChild(parent, child);
            }
            return AddChildBefore(anchor, child);
        }

        /// <summary>
        /// The forms that take an element of the syntax tree insert its tree node.
        /// </summary>
        public static ITreeNode AddChildAfter(ITreeNode parent, ITreeNode anchor, IElement child)
        {
            // A null child is passed on as a null node.
            return AddChildAfter(parent, anchor, child == null ? null : child.ToTreeNode());
        }

        public static ITreeNode AddChildBefore(ITreeNode anchor, IElement child)
        {
            return AddChildBefore(anchor, child == null ? null : child.ToTreeNode());
        }

        public static ITreeNode ReplaceChild(ITreeNode oldChild, IElement newChild)
        {
            return ReplaceChild(oldChild, newChild == null ? null : newChild.ToTreeNode());
        }

        /// <summary>
        /// A tree node is also an element; these forms pick the tree node form for it.
        /// </summary>
        public static Tree.TreeElement AddChildAfter(ITreeNode parent, ITreeNode anchor, Tree.TreeElement child)
        {
            // The cast to ITreeNode routes the call to the node overload, and the returned copy is
            // cast back to TreeElement.
            return (Tree.TreeElement) AddChildAfter(parent, anchor, (ITreeNode) child);
        }

        public static Tree.TreeElement AddChildBefore(ITreeNode anchor, Tree.TreeElement child)
        {
            return (Tree.TreeElement) AddChildBefore(anchor, (ITreeNode) child);
        }

        public static Tree.TreeElement ReplaceChild(ITreeNode oldChild, Tree.TreeElement newChild)
        {
            return (Tree.TreeElement) ReplaceChild(oldChild, (ITreeNode) newChild);
        }

        /// <summary>
        /// For a node typed by an interface that is both a tree node and an element.
        /// </summary>
        public static Tree.TreeElement AddChildAfter<T>(ITreeNode parent, ITreeNode anchor, T child) where T : ITreeNode, IElement
        {
            // T implements both ITreeNode and IElement, so the explicit cast picks the node
            // overload instead of leaving the call ambiguous.
            return (Tree.TreeElement) AddChildAfter(parent, anchor, (ITreeNode) child);
        }

        public static Tree.TreeElement AddChildBefore<T>(ITreeNode anchor, T child) where T : ITreeNode, IElement
        {
            return (Tree.TreeElement) AddChildBefore(anchor, (ITreeNode) child);
        }

        public static Tree.TreeElement ReplaceChild<T>(ITreeNode oldChild, T newChild) where T : ITreeNode, IElement
        {
            return (Tree.TreeElement) ReplaceChild(oldChild, (ITreeNode) newChild);
        }

        /// <summary>
        /// A single node is deleted as a one-node range, so it gets the same whitespace absorption
        /// and reformatting.
        /// </summary>
        public static void DeleteChild(ITreeNode child)
        {
            DeleteChildRange(new TreeRange(child, child));
        }

        /// <summary>
        /// Copies node for insertion into manager's tree. A node with no manager is first wrapped
        /// in a dummy holder from manager's element factory, and that holder is copied; otherwise
        /// the node itself is copied.
        /// </summary>
        private static ITreeNode CreateCopyInternal(PsiManager manager, ITreeNode node)
        {
            if (node.GetManager() == null)
            {
                return manager.ElementFactory.CreateDummyHolder(node).ToElement().Copy().ToTreeNode();
            }
            else
            {
                return node.ToElement().Copy().ToTreeNode();
            }
        }

        /// <summary>
        /// Returns a detached copy whose references point to the same targets as the original's, or
        /// to the copy's own declarations where a target was declared inside the copied subtree.
        /// Encode and Decode run back to back because nothing is inserted.
        /// </summary>
        public static ITreeNode CreateCopy(ITreeNode node)
        {
            ITreeNode copy = CreateCopyInternal(node.GetManager(), node);
            var rc = new ReferenceCodec(node, copy);
            rc.Encode();
            rc.Decode();
            return copy;
        }

        /// <summary>
        /// Carries resolved references from an original subtree to its structural copy. The
        /// constructor maps each declared element in the original to the matching declaration in
        /// the copy. Encode stores each original reference's resolved target on the copy's
        /// reference at the same position. Decode later reads those, substitutes the copy's own
        /// declaration for targets declared inside the subtree, and binds, so Encode must come
        /// before Decode.
        /// </summary>
        private class ReferenceCodec
        {
            private readonly ITreeNode myOriginal;
            private readonly ITreeNode myClone;
            /// <summary>
            /// Keys are declared elements of the original subtree; values are the corresponding
            /// IDeclaration in the copy, or null where the copy's element is not a declaration.
            /// </summary>
            private readonly Hashtable myLocalDeclarations = new Hashtable();

            public ReferenceCodec(ITreeNode original, ITreeNode clone)
            {
                myOriginal = original;
                myClone = clone;
                DeclarationSearchProcessor(myOriginal, myClone);
            }

            public void Encode()
            {
                EncodeProcessor(myOriginal, myClone);
            }

            public void Decode()
            {
                DecodeProcessor(myClone);
            }

            /// <summary>
            /// Walks the original and the copy in lockstep, child by child; the assertion checks
            /// that the node types match at each step.
            /// </summary>
            private void DeclarationSearchProcessor(ITreeNode org, ITreeNode cln)
            {
                IDeclaration orgDecl = org.ToElement() as IDeclaration;
                if (orgDecl != null)
                {
                    IDeclaredElement declared = orgDecl.DeclaredElement;
                    if (declared != null)
                    {
                        myLocalDeclarations[declared] = cln.ToElement() as IDeclaration;
                    }
                }

                ITreeNode orgChild = org.FirstChild;
                ITreeNode clnChild = cln.FirstChild;
                while (orgChild != null)
                {
                    Logger.Assert(object.ReferenceEquals(orgChild.GetType(), clnChild.GetType()));

                    DeclarationSearchProcessor(orgChild, clnChild);
                    orgChild = orgChild.NextSibling;
                    clnChild = clnChild.NextSibling;
                }
            }

            private void EncodeProcessor(ITreeNode org, ITreeNode cln)
            {
                // References are paired by index, so this relies on ExtractBindableReferences
                // returning matching lists for the original and its copy. Only targets that
                // resolve and are valid are stored.
                IReference[] orgRefArray = ReferenceUtil.ExtractBindableReferences(org.ToElement());
                IReference[] clnRefArray = ReferenceUtil.ExtractBindableReferences(cln.ToElement());
                for (int i = 0; i < orgRefArray.Length; i++)
                {
                    IDeclaredElement refTarget = orgRefArray[i].Resolve();
                    if (refTarget != null
                        && refTarget.IsValid())
                    {
                        clnRefArray[i].PutData(ReferenceUtil.InProcessKey, refTarget);
                    }
                }

                ITreeNode orgChild = org.FirstChild;
                ITreeNode clnChild = cln.FirstChild;
                while (orgChild != null)
                {
                    Logger.Assert(object.ReferenceEquals(orgChild.GetType(), clnChild.GetType()));

                    EncodeProcessor(orgChild, clnChild);
                    orgChild = orgChild.NextSibling;
                    clnChild = clnChild.NextSibling;
                }
            }

            /// <summary>
            /// Post-order over the copy: children are decoded before the node's own references.
            /// Each stored target is cleared from its reference, and binding is skipped when either
            /// the reference or the target is no longer valid.
            /// </summary>
            private void DecodeProcessor(ITreeNode node)
            {
                for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    DecodeProcessor(child);
                }

                foreach (IReference reference in ReferenceUtil.ExtractBindableReferences(node.ToElement()))
                {
                    object data = reference.GetData(ReferenceUtil.InProcessKey);
                    if (data != null)
                    {
                        reference.PutData(ReferenceUtil.InProcessKey, null);
                        // at this moment we have declared element.
                        IDeclaredElement dnc = (IDeclaredElement) data;
                        // Example: when the copied subtree both declares x and refers to x, the
                        // original x is a key here, so the reference binds to the copy's x rather
                        // than the original's.
                        if (myLocalDeclarations.ContainsKey(dnc))
                        {
                            dnc = ((IDeclaration) myLocalDeclarations[dnc]).DeclaredElement;
                        }
                        if (reference.IsValid() && dnc.IsValid())
                        {
                            reference.BindTo(dnc);
                        }
                    }
                }
            }
        }
    }
}
