/*
 * Bit-packed array of fixed-width values, each valueBits wide and exposed as a uint[] of ValueInts
 * words, low word first. Values are laid end to end across the myData words with no padding, so
 * value i starts at bit i * valueBits. The struct stores neither length nor width, so every call
 * must pass the same valueBits. Callers such as PackedIntArray do the index checks. Copies of the
 * struct share myData, and == compares that reference.
 */
using System;

namespace JetBrains.MelbeTra.Util.DataStructures
{
    public struct UncheckedPackedIntArray
    {
        readonly uint[] myData;

        const uint ALL_1_BIT_MASK = 0xffffffff;

        public UncheckedPackedIntArray(int length, int valueBits)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException();

            if (valueBits <= 0)
                throw new ArgumentOutOfRangeException();

            // Rounds the total bits up to whole words; for example, length 10 at 5 bits is 50
            // bits, which takes two words.
            myData = new uint[(length * valueBits - 1) / 32 + 1];
        }

        public static int GetCapacityByLength(int length, int valueBits)
        {
            var fullLength = (length * valueBits - 1) / 32 + 1;
            // Counts the slots the rounded words actually hold; the same example gives 64 / 5 =
            // 12.
            return fullLength * 32 / valueBits;
        }

        public UncheckedPackedIntArray(uint[] data)
        {
            myData = data;
        }

        public uint[] Data
        {
            get { return myData; }
        }

        public uint[] this[int index, int valueBits]
        {
            get
            {
                // Example: index 7 at 5 bits gives offset 35, which is word 1, bit 3. The value is
                // that word shifted right by 3, with the next word's low bits joined above.
                var offset = index*valueBits;
                var posInt = offset / 32;
                var posBit = offset % 32;

                var valuesInt = ValueInts(valueBits);
                var lastInvalidMask = LastIntMask(valueBits, valuesInt);
                var result = new uint[valuesInt];
                for (int src = 0; src < valuesInt; src++)
                {
                    uint v;
                    if (posBit == 0)
                        v = myData[posInt];
                    else
                    {
                        v = myData[posInt] >> posBit;
                        // The last value may end inside the last word, in which case there is no
                        // next word to read.
                        if (posInt + 1 < myData.Length)
                            v |= myData[posInt + 1] << (32 - posBit);
                    }

                    // Masks off bits that belong to the following value in the top result word.
                    if (src == valuesInt - 1)
                        v &= lastInvalidMask;

                    result[src] = v;

                    posInt++;
                }

                return result;
            }
            set
            {
                int valueInts = ValueInts(valueBits);
                uint lastInvalidMask = LastIntMask(valueBits, valueInts);

                // Rejects a value with the wrong word count or with bits set above valueBits.
                if (value.Length != valueInts || (value[value.Length - 1] & ~lastInvalidMask) != 0)
                    throw new ArgumentOutOfRangeException();

                var offset = index*valueBits;

                var firstDestInt = offset / 32;
                var lastDestInt = (offset + valueBits - 1) / 32;

                var posBit = offset % 32;
                uint dest = 0;
                for (; firstDestInt <= lastDestInt; firstDestInt++)
                {
                    uint curMask = ALL_1_BIT_MASK;
                    if (dest == 0)
                    {
                        // The first touched word keeps its bits below posBit, which belong to
                        // earlier values.
                        curMask = ALL_1_BIT_MASK << posBit;
                    }
                    if (firstDestInt == lastDestInt)
                    {
                        var rest = (offset + valueBits)%32;
                        if (rest != 0)
                        {
                            // The last touched word keeps its bits above the value's end.
                            curMask &= ALL_1_BIT_MASK >> (32 - rest);
                        }
                    }

                    // This +'s piece of value to piece of the packed array. 
                    var curValue = 0U;
                    // Example: index 6 at 5 bits gives offset 30 and touches words 0 and 1. Word 0
                    // takes value[0] << 30 under mask bits 30 and 31, and word 1 takes value[0] >>
                    // 2 under mask 0x7.
                    if (dest < valueInts)
                        curValue += (value[dest] << posBit);
                    if (dest > 0 && posBit > 0)
                        curValue += (value[dest - 1] >> (32 - posBit));

                    myData[firstDestInt] &= ~curMask;       // Clear it.
                    myData[firstDestInt] |= (curValue & curMask);   // Set it.

                    dest++;
                }
            }
        }

        public int GetCapacity(int valueBits)
        {
            // Counts the whole slots in the allocated words, which can exceed the length first
            // requested.
            return myData.Length * 32 / valueBits;
        }

        static uint LastIntMask(int valueBits, int valueInts)
        {
            return ALL_1_BIT_MASK >> ((valueInts * 32) - valueBits);
        }

        public static int ValueInts(int valueBits)
        {
            return (valueBits - 1) / 32 + 1;
        }

        public void CopyTo(UncheckedPackedIntArray array, int count, int valueBits)
        {
            // Block-copies the words that hold only whole values from the first count, then copies
            // the rest one value at a time. For example, count 10 at 5 bits copies one word, then
            // values 6 to 9.
            int copiedCount = count * valueBits / 32;
            Array.Copy(myData, array.myData, copiedCount);

            int from = copiedCount * 32 / valueBits;
            for (int i = from; i < count; i++)
            {
                array[i, valueBits] = this[i, valueBits];
            }
        }

        public static UncheckedPackedIntArray IncreaseValueBits(UncheckedPackedIntArray oldArray, int length, int oldValueBits, int newValueBits)
        {
            var result = new UncheckedPackedIntArray(length, newValueBits);

            int newValueInts = ValueInts(newValueBits);
            int oldValueInts = ValueInts(oldValueBits);
            for (int i = 0; i < length; i++)
            {
                uint[] oldValue = oldArray[i, oldValueBits];
                uint[] newValue;
                if (newValueInts == oldValueInts)
                    newValue = oldValue;
                else
                {
                    newValue = new uint[newValueInts];
                    // Extra high words stay zero, so each value keeps its number at the wider
                    // width.
                    Array.Copy(oldValue, newValue, oldValue.Length);
                }

                result[i, newValueBits] = newValue;
            }

            return result;
        }

        public static bool operator ==(UncheckedPackedIntArray array1, UncheckedPackedIntArray array2)
        {
            // Equality is reference identity of the word arrays, not a comparison of their
            // contents.
            return array1.myData == array2.myData;
        }

        public static bool operator !=(UncheckedPackedIntArray array1, UncheckedPackedIntArray array2)
        {
            return array1.myData != array2.myData;
        }

        public void Clear()
        {
            for (int i = 0; i < myData.Length; i++)
                myData[i] = 0;
        }
    }
}
