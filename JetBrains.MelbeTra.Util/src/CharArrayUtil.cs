/*
 * Character-array helpers: IndexOf scans a window of an array for a string, while Replace and
 * Insert allocate a new array sized for the edit and fill it by copying the IBuffer's text before
 * the edit point, the new text, then the buffer's remaining text.
 */
using System;

namespace JetBrains.MelbeTra.Util
{
    public class CharArrayUtil
    {
        public static int IndexOf(char[] array, int startOffset, int length, string pattern)
        {
            // lastIndex is the last start at which the pattern still fits in the window:
            // startOffset 2, length 5 and a 3-char pattern try starts 2 to 4. A pattern longer
            // than the window gives no iterations and -1.
            int lastIndex = startOffset + length - pattern.Length;
            for (int i = startOffset; i <= lastIndex; i ++)
            {
                int j = 0;
                for (; j < pattern.Length; j ++)
                {
                    if (pattern[j] != array[i + j])
                    {
                        break;
                    }
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
        
        public static char[] Replace(IBuffer buffer, TextRange range, string newText)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (!range.IsValid)
            {
                throw new ArgumentException("range.IsValid");
            }
            if (newText == null)
            {
                throw new ArgumentNullException("newText");
            }

            // Length is the buffer minus the replaced range plus the new text: a 10-char buffer,
            // range [3,5) and "abc" give 11 chars, with 3 copied, "abc" at 3 to 5, then the last 5
            // buffer chars at 6.
            char[] result = new char[buffer.Length + newText.Length - range.Length];
            buffer.CopyTo(0, result, 0, range.StartOffset);
            Array.Copy(newText.ToCharArray(), 0, result, range.StartOffset, newText.Length);
            buffer.CopyTo(range.EndOffset, result, range.StartOffset + newText.Length, buffer.Length - range.EndOffset);
            return result;
        }

        public static char[] Insert(IBuffer buffer, int offset, string text)
        {
            // Works like Replace with an empty range at offset; the buffer tail from offset moves
            // right by the text's length.
            char[] result = new char[buffer.Length + text.Length];
            buffer.CopyTo(0, result, 0, offset);
            Array.Copy(text.ToCharArray(), 0, result, offset, text.Length);
            buffer.CopyTo(offset, result, offset + text.Length, buffer.Length - offset);
            return result;
        }
    }
}
