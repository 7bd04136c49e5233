/*
 * Sorts an object array in place by top-down merge sort with a caller-supplied IComparer, keeping
 * equal elements in their original order; NUnit tests check the empty, all-equal and reversed
 * cases. Sort allocates one scratch array of the same length, SortArray splits ranges recursively,
 * MergeArrays merges two sorted adjacent halves into the scratch array, and SortArray copies the
 * merged range back.
 */
using System;
using System.Collections;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util {
    public sealed class StableSorter {
        private StableSorter() { }

        /// <summary>Sorts the specified array.</summary>
        /// <param name="array">The array to sort.</param>
        /// <param name="comparer">Comparer to use.</param>
        /// <remarks>Stable sorting algorithm uses O(N*ln(N)) time and O(N) memory.</remarks> 
        public static void Sort(object[] array, IComparer comparer) {
            // Empty and one-element arrays are already sorted; an empty one would also give
            // endIndex -1, which the base cases of SortArray do not handle.
            if (array.Length < 2)
                return;

            // One scratch buffer serves every recursion level, since each merge writes only the
            // slots of its own range.
            object[] temp = new object[array.Length];
            SortArray(array, temp, 0, array.Length - 1, comparer);
        }

        private static void SortArray(object[] array, object[] temp, int startIndex, int endIndex, IComparer comparer) {
            if (endIndex == startIndex)
                return;

            if (endIndex - startIndex == 1) {
                // Swaps only when strictly greater, so an equal pair stays in place.
                if (comparer.Compare(array[startIndex], array[endIndex]) > 0) {
                    object tmp = array[startIndex];
                    array[startIndex] = array[endIndex];
                    array[endIndex] = tmp;
                }

                return;
            }

            // Example: range 0..4 gives mediumIndex 2, halves 0..2 and 3..4.
            int mediumIndex = (startIndex + endIndex)/2;

            SortArray(array, temp, startIndex, mediumIndex, comparer);
            SortArray(array, temp, mediumIndex + 1, endIndex, comparer);
            MergeArrays(array, temp, startIndex, mediumIndex, endIndex, comparer);

            // Copy back so the caller's merge reads this range from array as a sorted half.
            for (int i = startIndex; i <= endIndex; i++)
                array[i] = temp[i];
        }

        private static void MergeArrays(object[] array, object[] temp, int startIndex, int mediumIndex, int endIndex, IComparer comparer) {
            int target = startIndex;
            int left = startIndex;
            int right = mediumIndex + 1;

            while (left <= mediumIndex && right <= endIndex) {
                object x = array[left];
                object y = array[right];

                // Ties take the left element, which keeps equal items in input order.
                if (comparer.Compare(x, y) > 0) {
                    temp[target] = y;
                    right++;
                } else {
                    temp[target] = x;
                    left++;
                }

                target++;
            }

            // At most one of these tail loops copies anything.
            while (left <= mediumIndex)
                temp[target++] = array[left++];

            while (right <= endIndex)
                temp[target++] = array[right++];
        }
    }

    [TestFixture]
    public class StableSorterTest {
        private class TrivialComparer : IComparer {
            public int Compare(object x, object y) {
                return 0;
            }
        }

        private class TransparentComparer : IComparer {
            public int Compare(object x, object y) {
                return ((IComparable) x).CompareTo(y);
            }
        }

        [Test] public void TestEmpty() {
            object[] array = new object[] {};
            StableSorter.Sort(array, new TrivialComparer());
            Assert.AreEqual(new object[] {}, array);
        }

        [Test] public void TestStable() {
            object[] array = new object[] { 1, 2, 3, 4, 5 };
            StableSorter.Sort(array, new TrivialComparer());
            Assert.AreEqual(new object[] { 1, 2, 3, 4, 5 }, array);
        }

        [Test] public void TestReverse() {
            object[] array = new object[] { 4, 3, 2, 1 };
            StableSorter.Sort(array, new TransparentComparer());
            Assert.AreEqual(new object[] { 1, 2, 3, 4 }, array);
        }
    }
}
