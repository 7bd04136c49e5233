using System;

namespace JetBrains.MelbeTra.Util
{
    /// <summary>
    /// Represents a range of chars in some char array.
    /// </summary>
    public struct CharArrayRange
    {
        /// <summary>
        /// Shares the array rather than copying it. Edits to the array show through the range.
        /// </summary>
        public readonly char[] Array;
        public readonly int StartOffset;
        public readonly int Length;

        public CharArrayRange(char[] array, int startOffset, int length)
        {
            Array = array;
            StartOffset = startOffset;
            Length = length;
        }

        /// <summary>
        /// Exclusive end. Start 3 with length 4 gives 7.
        /// </summary>
        public int EndOffset
        {
            get { return StartOffset + Length; }
        }
    }
}
