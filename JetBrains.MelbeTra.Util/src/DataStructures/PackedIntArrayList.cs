/*
 * Growable list of uint values packed at a width the caller chooses, built on
 * UncheckedPackedIntArray. Slot 0 holds the element count and the elements live in slots 1 onward.
 * The list stores no width of its own, so every call must pass the same valueBits. Add,
 * SetCapacity and IncreaseValueBits may return a list over a new array, and callers must keep that
 * return value. In-place edits reach the shared array through any copy of the struct.
 */
using System;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
    public struct PackedIntArrayList
    {
        UncheckedPackedIntArray myArray;

        public PackedIntArrayList(int valueBits, int initialCapacity)
        {
            // Each element and the count must fit in one uint word.
            if (valueBits > 32)
                throw new ArgumentOutOfRangeException();

            // One extra slot holds the count; a new array is zeroed, so the count starts at 0.
            myArray = new UncheckedPackedIntArray(initialCapacity + 1, valueBits);
        }

        private PackedIntArrayList(UncheckedPackedIntArray array)
        {
            myArray = array;
        }

        public int GetCount(int valueBits)
        {
            return (int)myArray[0, valueBits][0];
        }

        private void SetCount(int count, int valueBits)
        {
            var data = new uint[UncheckedPackedIntArray.ValueInts(valueBits)];
            // If count needs more than valueBits bits, the packed setter throws
            // ArgumentOutOfRangeException.
            data[0] = (uint)count;

            myArray[0, valueBits] = data;
        }

        public PackedIntArrayList SetCapacity(int capacity, int valueBits)
        {
            int count = GetCount(valueBits);
            if (capacity < count)
                throw new ArgumentOutOfRangeException();

            // Rounds the slot count up to what whole words give. For example, capacity 5 at 8 bits
            // needs 6 slots, which is 48 bits or two words, and two words hold 8 slots. An array
            // already that size is returned unchanged.
            var length = UncheckedPackedIntArray.GetCapacityByLength(capacity + 1, valueBits);
            if (myArray.GetCapacity(valueBits) == length)
                return this;

            var newArray = new UncheckedPackedIntArray(capacity + 1, valueBits);
            // Copies the count slot plus every element, count + 1 slots in all.
            myArray.CopyTo(newArray, count + 1, valueBits);

            return new PackedIntArrayList(newArray);
        }

        public PackedIntArrayList Add(uint value, int valueBits)
        {
            PackedIntArrayList list2 = this;
            var count = GetCount(valueBits);
            // Capacity minus the count slot is the number of elements that fit.
            var length = myArray.GetCapacity(valueBits) - 1;
            
            if (count >= length)
            {
                // When full, doubles the element capacity. This yields a list over a new array, so
                // the writes below go through list2.
                list2 = SetCapacity(length*2, valueBits);
            }

            // Element i lives in slot i + 1; the element is written before the count is raised.
            list2.myArray[count + 1, valueBits] = new[] { value };
            list2.SetCount(count + 1, valueBits);

            return list2;
        }

        public bool Remove(uint value, int valueBits)
        {
            var count = GetCount(valueBits);
            for (int index = 0; index < count; ++index)
            {
                if (myArray[index + 1, valueBits][0] == value)
                {
                    // Only the first match is removed. Storage slot index2 takes slot index2 + 1,
                    // which starts by overwriting the match at slot index + 1 and shifts the rest
                    // down.
                    for (int index2 = index + 1; index2 < count; ++index2)
                        myArray[index2, valueBits] = myArray[index2 + 1, valueBits];

                    SetCount(count - 1, valueBits);
                    return true;
                }
            }
            return false;

        }

        public uint this[int index, int valueBits]
        {
            get
            {
                if (index >= GetCount(valueBits))
                    throw new ArgumentOutOfRangeException();

                // The zero-based element index maps to storage slot index + 1, past the count
                // slot.
                return myArray[index + 1, valueBits][0];
            }
            set
            {
                if (index >= GetCount(valueBits))
                    throw new ArgumentOutOfRangeException();

                myArray[index + 1, valueBits] = new[] { value };
            }
        }

        public bool Contains(uint value, int valueBits)
        {
            int count = GetCount(valueBits);
            for (int i = 0; i < count; i++)
            {
                var item = this[i, valueBits];
                if (item == value)
                    return true;
            }
            return false;
        }

        public PackedIntArrayList IncreaseValueBits(int oldValueBits, int newValueBits)
        {
            // Re-packs every slot, count slot included, so the count carries over at the new
            // width.
            var newArray = UncheckedPackedIntArray.IncreaseValueBits(myArray, myArray.GetCapacity(oldValueBits), oldValueBits,
                                                                    newValueBits);
            return new PackedIntArrayList(newArray);
        }

        private struct MyEnumerable : IEnumerable<uint>
        {
            readonly PackedIntArrayList myList;
            readonly int myValueBits;

            public MyEnumerable(PackedIntArrayList list, int valueBits)
            {
                myList = list;
                myValueBits = valueBits;
            }

            public IEnumerator<uint> GetEnumerator()
            {
                return new MyEnumerator(myList, myValueBits);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private struct MyEnumerator : IEnumerator<uint>
        {
            readonly PackedIntArrayList myList;
            readonly int myValueBits;
            int myIndex;
            readonly int myCount;

            public MyEnumerator(PackedIntArrayList list, int valueBits)
            {
                myList = list;
                myValueBits = valueBits;
                // The count is captured when the enumerator is created; elements added afterwards
                // are not visited.
                myCount = myList.GetCount(myValueBits);
                myIndex = -1;
            }

            public uint Current
            {
                get { return myList[myIndex, myValueBits]; }
            }

            public bool MoveNext()
            {
                myIndex++;
                return myIndex < myCount;
            }

            public void Reset()
            {
                myIndex = -1;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }
        }

        public IEnumerable<uint> GetEnumerable(int valueBits)
        {
            return new MyEnumerable(this, valueBits);
        }

        public static bool operator ==(PackedIntArrayList list1, PackedIntArrayList list2)
        {
            // Two lists are equal only when they wrap the same word array, not when their contents
            // match.
            return list1.myArray == list2.myArray;
        }

        public static bool operator !=(PackedIntArrayList list1, PackedIntArrayList list2)
        {
            return list1.myArray != list2.myArray;
        }
    }
}
