/*
 * Base for tree nodes without children whose text is a slice of a character buffer, stored as
 * buffer, offset and length. Length, text, text search and the offset walks used to find nodes at
 * a position all read that slice directly instead of descending into children.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System.Collections;
    using JetBrains.MelbeTra.ProjectModel;
    using Tree;
    using Impl.Resolve;
    using Impl.Types;
    using Resolve;
    using Util;
    using System.Text;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    public abstract class LeafElement : TreeElement
    {
        public override IEnumerable GetChildren()
        {
            return new ITreeNode[0];
        }

        /// <summary>
        /// The buffer may be larger than this leaf, which covers only myOffset up to myOffset +
        /// myLength.
        /// </summary>
        private char[] myBuffer;
        private int myOffset;
        private int myLength;

        public char[] Buffer
        {
            get
            {
                return myBuffer;
            }
        }

        public int Offset
        {
            get
            {
                return myOffset;
            }
        }

        public int Length
        {
            get
            {
                return myLength;
            }
        }

        protected LeafElement(short type, char[] buffer, int startOffset, int endOffset) : this(NodeType.Get(type), buffer, startOffset, endOffset)
        {
        }

        protected LeafElement(NodeType type, char[] buffer, int startOffset, int endOffset) : base(type)
        {
            myBuffer = buffer;
            myOffset = startOffset;
            // endOffset is exclusive: offsets 10 and 15 give length 5.
            myLength = endOffset - startOffset;
        }

        public override string ToString()
        {
            return base.ToString() + "(" + GetStartOffset() + "," + myLength + ")";
        }

        public override object Clone()
        {
            LeafElement clone = (LeafElement)base.Clone();
            return clone;
        }

        protected internal override ITokenNode FindNextToken()
        {
            // A leaf that is itself a token is its own next and previous token; other leaves
            // search as the base class does.
            if (this is ITokenNode)
                return (ITokenNode)this;
            return base.FindNextToken();
        }

        protected internal override ITokenNode FindPrevToken()
        {
            if (this is ITokenNode)
                return (ITokenNode)this;
            return base.FindPrevToken();
        }

        public override int GetLength()
        {
            return myLength;
        }

        public override StringBuilder GetText(StringBuilder to)
        {
            return to.Append(myBuffer, myOffset, myLength);
        }

        public override string GetText()
        {
            return new string(myBuffer, myOffset, myLength);
        }

        public override bool TextContains(string pattern)
        {
            return CharArrayUtil.IndexOf(myBuffer, myOffset, myLength, pattern) >= 0;
        }

        /// <summary>
        /// Returns this only when the range lies within the leaf, and advances currOffset by its
        /// length either way so the caller's walk stays in step.
        /// </summary>
        internal override ITreeNode FindElementAtInternal(TextRange textRange, ref int currOffset)
        {
            ITreeNode node = textRange.ContainedIn(currOffset, myLength) ? this : null;
            currOffset += myLength;
            return node;
        }

        /// <summary>
        /// Both ends are inclusive: with currOffset 10 and length 5, offsets 10 through 15 add this
        /// leaf, so an offset on a boundary can match two adjacent leaves.
        /// </summary>
        internal override void FindElementsAtInternal(int offset, ref int currOffset, ArrayList result)
        {
            int startOffset = currOffset;
            currOffset += myLength;
            if (offset >= startOffset && offset <= currOffset)
                result.Add(this);
        }

        /// <summary>
        /// Unlike FindPrevToken and FindNextToken, these skip the self check and go straight to the
        /// base search.
        /// </summary>
        public ITokenNode GetPrevToken()
        {
            return base.FindPrevToken();
        }

        public ITokenNode GetNextToken()
        {
            return base.FindNextToken();
        }
    }
}
