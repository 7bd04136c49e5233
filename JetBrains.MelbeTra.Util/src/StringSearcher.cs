using System;
using System.Collections.Generic;
using System.Globalization;

namespace JetBrains.MelbeTra.Util {
    /// <summary>
    /// Unified search for string and char[]
    /// </summary>
    public class StringSearcher {
        public StringSearcher() { }

        public StringSearcher(string pattern) {
            Pattern = pattern;
        }

        private string myPattern;

        public string Pattern {
            get { return myPattern; }
            set {
                myPattern = value;

                // A null pattern throws here. Case-insensitive mode compares against a lowercased
                // copy of the pattern.
                myPatternArray = myCaseSensitive
                                     ? myPattern.ToCharArray()
                                     : myPattern.ToLower(CultureInfo.InvariantCulture).ToCharArray();
                myPatternLength = myPatternArray.Length;

                ClearSearchTable();
            }
        }

        private char[] myPatternArray;
        /// <summary>
        /// These are cached skip distances for ASCII characters, where -1 means not yet worked out.
        /// Any change to the pattern, case or direction must clear them.
        /// </summary>
        private int[] mySearchTable = new int[128];
        private int myPatternLength;

        private bool myCaseSensitive = true;

        public bool CaseSensitive {
            get { return myCaseSensitive; }
            set {
                myCaseSensitive = value;
                if (myPattern == null)
                    return;
                // myPatternLength is not updated here. It stays right only as long as lowercasing
                // does not change the length.
                myPatternArray = myCaseSensitive
                                     ? myPattern.ToCharArray()
                                     : myPattern.ToLower(CultureInfo.InvariantCulture).ToCharArray();
                ClearSearchTable();
            }
        }

        private bool myForwardDirection = true;

        public bool ForwardDirection {
            get { return myForwardDirection; }
            set {
                myForwardDirection = value;
                ClearSearchTable();
            }
        }

        private void ClearSearchTable() {
            for (int i = 0; i < mySearchTable.Length; i++)
                mySearchTable[i] = -1;
        }

        /// <summary>
        /// When searching backward, the returned index is still counted from the start of the text.
        /// </summary>
        public int Find(char[] text) {
            return Find(text, 0, text.Length);
        }

        /// <summary>
        /// Searches the pattern in the text in the specified region
        /// </summary>
        /// <param name="text">A string to search in</param>
        /// <param name="startOffset">Start index of the search string</param>
        /// <param name="endOffset">End index of the search string</param>
        /// <returns>The index of the first occurrence of Pattern in the text having startIndex &gt;= startOffset and
        /// endIndex &lt;= endOffset
        /// </returns>
        public int Find(char[] text, int startOffset, int endOffset) {
            // This is a Horspool-style search. It compares from the last pattern character
            // backward, then skips by the distance of the text character under the pattern's end.
            if (myForwardDirection) {
                int startIndex = startOffset;
                // For a text of 10 characters and a pattern of 3, the last place a match can start
                // is 7.
                int lastPossibleStartIndex = (endOffset - myPatternLength);

                while (startIndex <= lastPossibleStartIndex) {
                    int index = myPatternLength - 1;
                    char textChar = text[startIndex + index];
                    if (!myCaseSensitive)
                        textChar = char.ToLower(textChar, CultureInfo.InvariantCulture);

                    if (myPatternArray[index] == textChar) {
                        index--;
                        for (; index >= 0; index--) {
                            char currentChar = text[startIndex + index];
                            if (!myCaseSensitive)
                                currentChar = char.ToLower(currentChar, CultureInfo.InvariantCulture);

                            if (myPatternArray[index] != currentChar)
                                break;
                        }

                        if (index < 0)
                            return startIndex;
                    }

                    // jump forward
                    int searchIndex;
                    // Characters outside ASCII have no cached entry and advance by only one.
                    if ('\x0000' <= textChar && textChar < 128)
                        searchIndex = mySearchTable[textChar & 127];
                    else
                        searchIndex = 1;

                    if (searchIndex <= 0) {
                        // The pattern's last character is left out of the search, so a character
                        // found only at the end still gives a skip of the full length. E.g. in
                        // "abc", 'a' skips 2 and 'd' skips 3.
                        int lastTextCharIndexInPattern = myPatternLength - 2;
                        for (; lastTextCharIndexInPattern >= 0; lastTextCharIndexInPattern--) {
                            if (myPatternArray[lastTextCharIndexInPattern] == textChar)
                                break;
                        }

                        // case when lastTextCharIndexInPattern == -1
                        // means that we can jump forward for the whole length of the pattern
                        // because text[myPatternLength-1] doesn't occur in the pattern at all
                        searchIndex = myPatternLength - lastTextCharIndexInPattern - 1;
                        mySearchTable[textChar & 127] = searchIndex;
                    }

                    startIndex += searchIndex;
                }

                return -1;
            } else {
                // reverse search
                int startIndex = text.Length - endOffset + 1;
                int lastPossibleStartIndex = text.Length - startOffset - myPatternLength + 1;

                while (startIndex <= lastPossibleStartIndex) {
                    int index = myPatternLength - 1;

                    char textChar = text[text.Length - (startIndex + index)];
                    if (!myCaseSensitive)
                        textChar = char.ToLower(textChar, CultureInfo.InvariantCulture);

                    if (myPatternArray[myPatternLength - 1 - index] == textChar) {
                        index--;
                        for (; index >= 0; index--) {
                            char currentChar = text[text.Length - (startIndex + index)];
                            if (!myCaseSensitive)
                                currentChar = char.ToLower(currentChar, CultureInfo.InvariantCulture);

                            if (myPatternArray[myPatternLength - 1 - index] != currentChar)
                                break;
                        }

                        // This turns the position counted from the end back into the match's start
                        // index counted from the front.
                        if (index < 0)
                            return text.Length - startIndex - myPatternLength + 1;
                    }

                    // jump forward
                    int searchIndex;
                    if ('\x0000' <= textChar && textChar < 128)
                        searchIndex = mySearchTable[textChar & 127];
                    else
                        searchIndex = 1;

                    if (searchIndex <= 0) {
                        int lastTextCharIndexInPattern = myPatternLength - 2;
                        for (; lastTextCharIndexInPattern >= 0; lastTextCharIndexInPattern--) {
                            if (myPatternArray[myPatternLength - 1 - lastTextCharIndexInPattern] == textChar)
                                break;
                        }

                        // case when lastTextCharIndexInPattern == -1
                        // means that we can jump forward for the whole length of the pattern
                        // because text[myPatternLength-1] doesn't occur in the pattern at all
                        searchIndex = myPatternLength - lastTextCharIndexInPattern - 1;
                        mySearchTable[textChar & 127] = searchIndex;
                    }

                    startIndex += searchIndex;
                }

                return -1;
            }
        }

        /// <summary>
        /// Searches the specified text for all occurences of the pattern 
        /// </summary>
        /// <param name="text">char[] buffer for search</param>
        /// <returns>A list of the occurences of the pattern</returns>
        public IList<int> FindAll(char[] text) {
            return FindAll(text, 0, text.Length);
        }

        /// <summary>
        /// Searches the specified text for all occurences of the pattern 
        /// </summary>
        /// <param name="text">char[] buffer for search</param>
        /// <param name="startOffset">Start index of the text</param>
        /// <param name="endOffset">End index of the text (exclusive)</param>
        /// <returns>A list of the occurences of the pattern</returns>
        public IList<int> FindAll(char[] text, int startOffset, int endOffset) {
            List<int> result = new List<int>();
            while (true) {
                int index = Find(text, startOffset, endOffset);
                if (index < 0)
                    break;

                result.Add(index);
                // Starting one past the last match lets matches overlap, e.g. "aa" in "aaa" is
                // found at 0 and 1.
                if (myForwardDirection)
                    startOffset = index + 1;
                else
                    endOffset = index + myPatternLength - 1;
            }

            return result;
        }
    }
}
