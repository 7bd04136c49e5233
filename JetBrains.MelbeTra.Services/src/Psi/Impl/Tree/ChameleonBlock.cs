/*
 * A block whose body stays as raw text until its children are first read. The constructor stores
 * the text as a single ChameleonElement, and the first access to FirstChild or LastChild parses it
 * and moves the parsed children under the block. One lock object guards this opening and the text,
 * length and clone queries, so none of them overlaps a swap. After an edit, ReSync relexes from
 * the opening brace to check whether the edited text still forms exactly one balanced block of the
 * expected length, and if so returns a fresh unopened block over a copy of that text.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Util;
    using System.Text;
    using Tree;
    using Impl.Resolve;
    using Impl.Types;
    using JetBrains.MelbeTra.Parsing;
    using JetBrains.MelbeTra.Parsing;
    using System.Collections;

    internal class ChameleonBlock : Block, IChameleonNode
    {
        private const short LBraceTokenType = 91;
        private const short RBraceTokenType = 92;

        /// <summary>
        /// Held while opening and while reading text, length or cloning, so no reader sees the
        /// child list half replaced.
        /// </summary>
        private object mySyncObject = new object();
        private bool myOpened;

        public ChameleonBlock(char[] buffer, int startOffset, int endOffset) 
        {
            AppendNewChild(new ChameleonElement(buffer, startOffset, endOffset));
            myOpened = false;
        }

        public bool IsOpened
        {
            get
            {
                return myOpened;
            }
        }

        public override ITreeNode FirstChild
        {
            get
            {
                lock (mySyncObject)
                {
                    if (!myOpened) OpenChameleon();

                    return firstChild;
                }
            }
        }

        public override ITreeNode LastChild
        {
            get
            {
                lock (mySyncObject)
                {
                    if (!myOpened) OpenChameleon();

                    return lastChild;
                }
            }
        }

        public override int GetLength()
        {
            lock (mySyncObject)
            {
                return base.GetLength();
            }
        }

        public override StringBuilder GetText(StringBuilder to)
        {
            lock (mySyncObject)
            {
                return base.GetText(to);
            }
        }

        public override bool TextContains(string pattern)
        {
            lock (mySyncObject)
            {
                return base.TextContains(pattern);
            }
        }

        public override object Clone()
        {
            lock (mySyncObject)
            {
                return base.Clone();
            }
        }

        private void OpenChameleon()
        {
            Logger.Assert(!myOpened);
            // Opening requires the block to still hold only its single ChameleonElement child.
            Logger.Assert(firstChild == lastChild && firstChild is ChameleonElement);

            ChameleonElement chameleonElement = (ChameleonElement)firstChild;
            CompositeElement blockElement = chameleonElement.Parse();

            // The placeholder is removed first; then each parsed child is detached from the parsed
            // block before it is appended, so no node ends up with two parents.
            DeleteChildRange(firstChild, lastChild);
            ITreeNode treeNode;
            while ((treeNode = blockElement.FirstChild) != null)
            {
                blockElement.DeleteChildRange(treeNode, treeNode);
                AppendNewChild((TreeElement)treeNode);
            }

            myOpened = true;
        }

        public override string ToString()
        {
            return "ChameleonBlock";
        }

        /// <summary>
        /// Matches only when textRange lies strictly inside the block, starting after its start and
        /// ending before its end. An unopened block answers with itself; an opened one asks its
        /// descendants and falls back to itself when none matches.
        /// </summary>
        public override IChameleonNode FindChameleonAt(TextRange textRange)
        {
            int startOffset = GetStartOffset();
            int length = GetLength();
            if (startOffset < textRange.StartOffset && startOffset + length > textRange.EndOffset)
            {
                if (!myOpened)
                    return this;
                IChameleonNode result = base.FindChameleonAt(textRange);
                if (result == null)
                    return this;
                return result;
            }
            return null;
        }

        /// <summary>
        /// When the range misses this block, its children are not visited, but currOffset is still
        /// advanced by the block's length so later siblings see the right offset.
        /// </summary>
        internal override ITreeNode FindElementAtInternal(TextRange textRange, ref int currOffset)
        {
            int length = GetLength();
            if (textRange.Intersects(new TextRange(currOffset, currOffset + length)))
                return base.FindElementAtInternal(textRange, ref currOffset);

            currOffset += length;
            return null;
        }

        /// <summary>
        /// Both ends are inclusive: an offset equal to the block's start or end still descends into
        /// it.
        /// </summary>
        internal override void FindElementsAtInternal(int offset, ref int currOffset, ArrayList result)
        {
            int length = GetLength();
            if (offset >= currOffset && offset <= currOffset + length)
                base.FindElementsAtInternal(offset, ref currOffset, result);
            else
                currOffset += length;
        }

        /// <summary>
        /// Returns null whenever the edited text can't be covered by one new block starting at the
        /// same offset; otherwise returns an unopened block over a copy of the new text.
        /// </summary>
        public IChameleonNode ReSync(Lexing.CachingLexer cachingLexer, TextRange changedRange, int insertedTextLen)
        {
            int startOffset = GetStartOffset(); 
            int length = GetLength();
            Logger.Assert(changedRange.StartOffset >= startOffset && !(changedRange.EndOffset > startOffset + length));

            // Expected length after the edit; for example, a 20-character block in which 5
            // characters were replaced by 8 gives 20 - 5 + 8 = 23.
            int newBlockLength = length - changedRange.Length + insertedTextLen;
            if (!cachingLexer.FindTokenAt(startOffset) || cachingLexer.TokenType != LBraceTokenType || cachingLexer.TokenStart != startOffset)
                return null;
            // curState counts unclosed braces; the loop stops at the end of input, when the summed
            // token lengths reach the new length, or when nesting drops back to zero.
            int curState = 0;
            int reLength = 0;
            for (short tokenType; ; cachingLexer.Advance())
            {
                tokenType = cachingLexer.TokenType;
                if (tokenType < 0)
                    break;
                reLength += cachingLexer.TokenEnd - cachingLexer.TokenStart;
                // The length check comes before the switch, so the closing brace that brings the
                // length up to newBlockLength is never counted and curState stays at 1.
                if (reLength >= newBlockLength)
                    break;

                switch (tokenType)
                {
                    case LBraceTokenType:
                        curState++;
                        break;
                    case RBraceTokenType:
                        curState--;
                        break;
                }

                // Nesting reaching zero here means a closing brace closed the block before the
                // expected length, which the check below rejects through reLength.
                if (curState == 0)
                    break;
            }
            // Accepted only when the last token read is a closing brace, the lengths match
            // exactly, and that brace is the one that closes the first opening brace.
            if (cachingLexer.TokenType != RBraceTokenType || reLength != newBlockLength || curState != 1)
                return null;

            // The text is copied so the new block does not share the lexer's buffer.
            char[] newBuf = new char[newBlockLength];
            System.Array.Copy(cachingLexer.Buffer, startOffset, newBuf, 0, newBlockLength);
            return new ChameleonBlock(newBuf, 0, newBlockLength);
        }
    }
}
