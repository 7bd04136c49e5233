/*
 * Base for a range rewrite. FileChangeManager gathers the already-edited text from StartOffset up
 * to, but not including, EndOffset, passes it to Apply, and puts the returned text in its place.
 * NeedWait and WaitUpdated let FileChangeManagerAdapter track rewrites that are not ready yet.
 * Equality compares only the two offsets.
 */
using System.Text;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    public abstract class OffsetAfterChange
    {
        private int myStartOffset;
        private int myEndOffset;

        public OffsetAfterChange(int startOffset, int endOffset)
        {
            myStartOffset = startOffset;
            myEndOffset = endOffset;
        }

        public OffsetAfterChange(TextRange range)
            : this(range.StartOffset, range.EndOffset)
        {
        }

        public event NeedWaitUpdated WaitUpdated;

        protected void FireWaitUpdated()
        {
            if (WaitUpdated != null)
                WaitUpdated(this);
        }

        public int StartOffset
        {
            get { return myStartOffset; }
        }

        public int EndOffset
        {
            get { return myEndOffset; }
        }

        public abstract StringBuilder Apply(StringBuilder text);

        public abstract bool NeedWait { get; }

        public override bool Equals(object obj)
        {
            OffsetAfterChange x = (OffsetAfterChange)obj;
            return myStartOffset == x.myStartOffset && myEndOffset == x.myEndOffset;
        }

        /// <summary>
        /// For the range 2..5 the hash is 2*13 + 27 + 5*93 = 518.
        /// </summary>
        public override int GetHashCode()
        {
            return myStartOffset * 13 + 27 + myEndOffset * 93;
        }
    }
}
