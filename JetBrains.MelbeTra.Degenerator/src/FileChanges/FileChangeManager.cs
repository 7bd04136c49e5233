/*
 * Collects text edits against absolute offsets (inserts, deletions and range rewrites) and replays
 * them over a slice of source text in one forward pass. Callers append changes in any order.
 * ApplyChangesToWriter sorts each list in place and skips changes before the slice. It then walks
 * the offsets: it copies untouched text, emits inserts, skips deleted spans and diverts the text
 * inside each rewrite range into a separate builder. Open rewrites are kept on a stack of saved
 * builders. When a range closes, its collected text goes to the rewrite and the result is appended
 * to the enclosing builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    public class FileChangeManager
    {
        /// <summary>
        /// Looks only at inserts and deletes; offset-after rewrites are not checked here, though
        /// ChangesCount counts them.
        /// </summary>
        public bool IsEmpty
        {
            get { return myInsertChanges.Count == 0 && myDeleteChanges.Count == 0; }
        }

        public int ChangesCount
        {
            get { return myInsertChanges.Count + myDeleteChanges.Count + myAfterChanges.Count; }
        }

        /// <summary>
        /// Three independent lists kept in append order until an apply sorts them in place, so
        /// OffsetChanges shows the sorted order afterwards.
        /// </summary>
        List<InsertFileChange> myInsertChanges = new List<InsertFileChange>(20);
        List<DeleteFileChange> myDeleteChanges = new List<DeleteFileChange>(20);
        List<OffsetAfterChange> myAfterChanges = new List<OffsetAfterChange>(20);

        /// <summary>
        /// elementLength is the length of the element the insert is anchored to; it only orders
        /// inserts that share an offset, longest element first.
        /// </summary>
        public void AppendInsertChange(int offset, int elementLength, string insert)
        {
            myInsertChanges.Add(new InsertFileChange(offset, elementLength, insert));
        }

        public void AppendDeleteChange(int offset, int deleteLength)
        {
            myDeleteChanges.Add(new DeleteFileChange(offset, deleteLength));
        }

        public void AppendAfterChange(OffsetAfterChange change)
        {
            myAfterChanges.Add(change);
        }

        /// <summary>
        /// Cursor over an array snapshot of a list; Current yields default(T) once the end is
        /// passed, so callers check IsValid first.
        /// </summary>
        private class ListEnumerator<T>
        {
            public ListEnumerator(List<T> list)
            {
                myChanges = list.ToArray();
            }

            public void Advance() { myIndex++; }

            public T Current
            {
                get { return IsValid ? myChanges[myIndex] : default(T); }
            }

            public bool IsValid
            {
                get { return myIndex < myChanges.Length; }
            }

            int myIndex;
            readonly T[] myChanges;
        }

        /// <summary>
        /// Builds the whole result in memory, then writes it to the writer in one call.
        /// </summary>
        public void ApplyChangesToWriter(TextWriter tw, char[] buffer, int startOffset, int endOffset)
        {
            StringBuilder sb = new StringBuilder();
            ApplyChangesToWriter(sb, buffer, startOffset, endOffset);
            tw.Write(sb.ToString());
        }

        /// <summary>
        /// buffer holds only the slice: buffer[0] is the character at startOffset, so absolute
        /// offset i is read from buffer[i - startOffset]. Example: slice "abcdef" at offsets
        /// 10..16, an insert "X" at 12 and a delete of length 2 at 13 give "ab", "X", "c", skip
        /// "de", then "f", producing "abXcf". The caller's sb ends up with the full text because
        /// every builder swapped in for a rewrite is folded back into it before returning.
        /// </summary>
        public void ApplyChangesToWriter(StringBuilder sb, char[] buffer, int startOffset, int endOffset)
        {
            if (Program.DEBUG)
                Console.WriteLine("Commiting Changes: insert changes count = {0}; delete changes count = {1}",
                                  myInsertChanges.Count,
                                  myDeleteChanges.Count);
            // The single pass depends on ascending offset order in all three lists. The comparers
            // throw on two deletes at one offset, or on two inserts with equal offset and length.
            myInsertChanges.Sort(new InsertChangeComparer());
            myDeleteChanges.Sort(new DeleteChangeComparer());
            myAfterChanges.Sort(new OffsetAfterChangeComparer());

            var insertEnumerator = new ListEnumerator<InsertFileChange>(myInsertChanges);
            var deleteEnumerator = new ListEnumerator<DeleteFileChange>(myDeleteChanges);
            // The three loops below skip changes before startOffset; changes past endOffset are
            // simply never reached.
            var afterEnumerator = new ListEnumerator<OffsetAfterChange>(myAfterChanges);
            while (insertEnumerator.IsValid && insertEnumerator.Current.Offset < startOffset) insertEnumerator.Advance();
            while (deleteEnumerator.IsValid && deleteEnumerator.Current.Offset < startOffset) deleteEnumerator.Advance();
            while (afterEnumerator.IsValid && afterEnumerator.Current.StartOffset < startOffset) afterEnumerator.Advance();

            // Each entry pairs the builder that was current when a rewrite opened with the rewrite
            // itself; the top is the innermost open range.
            Stack<StackItem> listToJoin = new Stack<StackItem>(myAfterChanges.Count);
            for (int i = startOffset; i < endOffset;)
            {
                Logger.Assert(!insertEnumerator.IsValid || !(insertEnumerator.Current.Offset < i));
                Logger.Assert(!deleteEnumerator.IsValid || !(deleteEnumerator.Current.Offset < i));
                // Closes at most one rewrite per iteration. If several end at i, the zero-length
                // copy below leaves i unchanged and the next iteration closes the next one.
                if (listToJoin.Count > 0)
                {
                    StackItem item = listToJoin.Peek();
                    if (item.Change.EndOffset == i)
                    {
                        item.Builder.Append(item.Change.Apply(sb));
                        sb = item.Builder;
                        listToJoin.Pop();
                    }
                }
                // Opening a rewrite saves the current builder and starts an empty one, so text up
                // to its EndOffset is gathered apart. Two rewrites starting at one offset open
                // over two iterations, the wider one first as sorted.
                if (afterEnumerator.IsValid && afterEnumerator.Current.StartOffset == i)
                {
                    listToJoin.Push(new StackItem(sb, afterEnumerator.Current));
                    sb = new StringBuilder();
                    afterEnumerator.Advance();
                }
                // Inserts at i come after any rewrite opening at i, so they land inside it. They
                // also come before a delete at i, so they survive when the text at i is removed.
                while (insertEnumerator.IsValid && insertEnumerator.Current.Offset == i)
                {
                    sb.Append(insertEnumerator.Current.Data);
                    insertEnumerator.Advance();
                }
                // A delete skips its span without copying it; the asserts at the top of the loop
                // expect no other insert or delete inside that span.
                if (deleteEnumerator.IsValid && deleteEnumerator.Current.Offset == i)
                {
                    i += deleteEnumerator.Current.Length;
                    deleteEnumerator.Advance();
                }
                else
                {
                    // Changes starting beyond endOffset are not candidates for the next stop.
                    bool insertIsPast = !insertEnumerator.IsValid || insertEnumerator.Current.Offset > endOffset;
                    bool deleteIsPast = !deleteEnumerator.IsValid || deleteEnumerator.Current.Offset > endOffset;
                    bool afterIsPast = !afterEnumerator.IsValid || afterEnumerator.Current.StartOffset > endOffset;

                    // The copy runs to the nearest pending event: an insert, a delete, a rewrite
                    // start or the innermost rewrite end. With none left, it runs to endOffset.
                    // The result can equal i, which copies nothing and lets the next iteration
                    // handle another event at the same offset.
                    int? minOffset = null;
                    if (!insertIsPast) minOffset = Min(minOffset, insertEnumerator.Current.Offset);
                    if (!deleteIsPast) minOffset = Min(minOffset, deleteEnumerator.Current.Offset);
                    if (!afterIsPast) minOffset = Min(minOffset, afterEnumerator.Current.StartOffset);
                    if (listToJoin.Count > 0) minOffset = Min(minOffset, listToJoin.Peek().Change.EndOffset);
                    int newI = minOffset.HasValue ? minOffset.Value : endOffset;

                    //Copy data
                    sb.Append(buffer, i - startOffset, newI - i);
                    i = newI;
                }
            }
            // Rewrites ending exactly at endOffset are closed first, so inserts there fall outside
            // them.
            while (listToJoin.Count > 0 && listToJoin.Peek().Change.EndOffset == endOffset)
            {
                StackItem item = listToJoin.Pop();
                sb = item.Builder.Append(item.Change.Apply(sb));
            }
            while (insertEnumerator.IsValid)
            {
                if (insertEnumerator.Current.Offset != endOffset) break;
                sb.Append(insertEnumerator.Current.Data);
                insertEnumerator.Advance();
            }
            // Rewrites still open, such as those ending past endOffset, are closed innermost
            // first, so each saved builder down to the caller's receives the text.
            while (listToJoin.Count > 0)
            {
                StackItem item = listToJoin.Pop();
                sb = item.Builder.Append(item.Change.Apply(sb));
            }
        }

        /// <summary>
        /// null means no candidate yet, so the first value is taken as is.
        /// </summary>
        private int? Min(int? value, int newValue)
        {
            return value.HasValue
                       ? new int?(Math.Min(value.Value, newValue))
                       : new int?(newValue);
        }

        /// <summary>
        /// Returns the live list, not a copy; after an apply it is in sorted order.
        /// </summary>
        public IList<OffsetAfterChange> OffsetChanges
        {
            get { return myAfterChanges; }
        }

        #region Nested type: DeleteChangeComparer

        private class DeleteChangeComparer : IComparer<DeleteFileChange>
        {
            #region IComparer<DeleteFileChange> Members

            /// <summary>
            /// Orders by offset only. Two distinct deletes at one offset throw, since the pass
            /// skips just one span per offset.
            /// </summary>
            public int Compare(DeleteFileChange x, DeleteFileChange y)
            {
                if (ReferenceEquals(x, y)) return 0;
                if (x.Offset < y.Offset) return -10;
                if (x.Offset > y.Offset) return 10;
                throw new ArgumentException("Unable to perform two delete operation at offset " + x.Offset);
            }

            #endregion
        }

        #endregion

        #region Nested type: InsertChangeComparer

        private class InsertChangeComparer : IComparer<InsertFileChange>
        {
            #region IComparer<InsertFileChange> Members

            /// <summary>
            /// At equal offsets the insert anchored to the longer element comes first. For example,
            /// text placed before an outer element precedes text placed before an inner one that
            /// starts at the same place. Equal offset and length throw.
            /// </summary>
            public int Compare(InsertFileChange x, InsertFileChange y)
            {
                if (ReferenceEquals(x, y)) return 0;
                if (x.Offset < y.Offset) return -10;
                if (x.Offset > y.Offset) return 10;
                if (x.Length > y.Length) return -1;
                if (x.Length < y.Length) return 1;
                throw new ArgumentException("Unable to apply two same insert file changes at : " + x.Offset + ": " +
                                            x.Length);
            }

            #endregion
        }

        #endregion

        #region Nested type: OffsetAfterChangeComparer

        private class OffsetAfterChangeComparer : IComparer<OffsetAfterChange>
        {
            #region IComparer<OffsetAfterChange> Members

            /// <summary>
            /// With the same start, the wider range sorts first, so it opens first and sits below
            /// the narrower one on the stack. Identical ranges compare equal.
            /// </summary>
            public int Compare(OffsetAfterChange x, OffsetAfterChange y)
            {
                if (x.StartOffset < y.StartOffset) return -1;
                if (x.StartOffset > y.StartOffset) return 1;
                if (x.EndOffset < y.EndOffset) return 1;
                if (x.EndOffset > y.EndOffset) return -1;
                return 0;
            }

            #endregion
        }

        #endregion

        #region Nested type: StackItem

        private struct StackItem
        {
            public readonly StringBuilder Builder;
            public readonly OffsetAfterChange Change;

            public StackItem(StringBuilder sb, OffsetAfterChange change)
            {
                Builder = sb;
                Change = change;
            }
        }

        #endregion
    }
}
