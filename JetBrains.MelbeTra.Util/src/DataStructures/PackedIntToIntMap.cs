/*
 * Hash map from uint keys of keyBits bits to multi-word values of valueBits bits. Each key and
 * value share one PackedIntArray slot of keyBits + valueBits + 1 bits. The key fills the low bits
 * and the value follows directly above it, possibly spanning word boundaries, and the final bit
 * marks an occupied slot. GetValue and SetValueWhenCleared shift value words by keyBits to convert
 * between that layout and a plain uint[] of ValueInts words. Free slots are all zero, and removed
 * slots hold 1 in the first word with the occupied bit clear.
 */
using System;

namespace JetBrains.MelbeTra.Util.DataStructures
{
    public class PackedIntToIntMap : CompactMapBase<uint, uint[], PackedIntArray, uint[]>
    {
        readonly int myKeyBits;
        readonly int myValueBits;
        readonly uint myKeyMask;
        readonly uint mySlotOccupiedMask;
        readonly uint[] myRemovedValue;
        readonly int myValueInts;
        readonly uint myLastValueIntMask;

        public PackedIntToIntMap(int keyBits, int valueBits)
            : this(keyBits, valueBits, 1039, 0.7)
        {
        }

        public PackedIntToIntMap(int keyBits, int valueBits, int intialSlotCount, double maxLoadFactor)
            : base(intialSlotCount, maxLoadFactor)
        {
            if (keyBits > 32)
                throw new ArgumentOutOfRangeException();

            myKeyBits = keyBits;
            myKeyMask = uint.MaxValue >> (32 - keyBits);
            myValueBits = valueBits;
            // The occupied bit sits in the slot's last word. For example, keyBits 20 and valueBits
            // 20 give 41 bits in two words, with the bit at position 8 of the second word.
            mySlotOccupiedMask = (1u << ((keyBits + valueBits) % 32));

            myValueInts = (myValueBits - 1) / 32 + 1;
            // Marks the bits valueBits uses in the value's top word; for valueBits 20 that is
            // 0xFFFFF.
            myLastValueIntMask = (uint.MaxValue >> ((myValueInts * 32) - myValueBits));
            // A removed slot is all zeros except a 1 in the first word, so its occupied bit is
            // clear and it is not mistaken for a free slot.
            myRemovedValue = new uint[UncheckedPackedIntArray.ValueInts(myKeyBits + myValueBits + 1)];
            myRemovedValue[0] = 1;

            KeyValidator = ValidateKey;

            InitStorage();
        }

        void ValidateKey(uint key)
        {
            if ((key & ~myKeyMask) != 0)
                throw new ArgumentOutOfRangeException();
        }

        public int ValueBits
        {
            get { return myValueBits; }
        }

        public int ValueInts
        {
            get { return myValueInts; }
        }

        protected override PackedIntArray CreateStorage(int slotCount)
        {
            return new PackedIntArray(slotCount, myKeyBits + myValueBits + 1);
        }

        protected override SlotState GetSlotState(PackedIntArray storage, int index, out uint key, out uint[] data)
        {
            data = storage[index];
            key = data[0] & myKeyMask;

            int length = data.Length;
            uint lastValue = data[length - 1];

            if ((lastValue & mySlotOccupiedMask) != 0)
                return SlotState.OCCUPIED;

            // A free slot is recognised by a zero first word, while removed slots keep 1 there.
            var firstValue = length > 1 ? data[0] : lastValue;
            if (firstValue == 0)
                return SlotState.FREE;

            return SlotState.REMOVED;
        }

        protected override uint[] GetValue(PackedIntArray storage, int index, uint[] data)
        {
            var result = new uint[myValueInts];

            for (int i = 0; i < result.Length; i++)
            {
                uint value;
                if (myKeyBits < 32)
                {
                    // With keyBits 20, value word 0 is bits 20 to 31 of data[0] joined with
                    // data[1] shifted up by 12, after the occupied bit is stripped.
                    value = GetDataAtWithoutOccupiedBit(data, i) >> myKeyBits;
                    if (i < data.Length - 1)
                    {
                        value |= GetDataAtWithoutOccupiedBit(data, (i + 1)) << (32 - myKeyBits);
                    }
                }
                else // myKeyBits == 32
                {
                    // A full 32-bit key owns word 0, so value word i is stored whole in data[i +
                    // 1].
                    value = GetDataAtWithoutOccupiedBit(data, i + 1);
                }

                result[i] = value;
            }

            return result;
        }

        protected override void SetValue(PackedIntArray storage, int index, uint[] value, uint[] currentData)
        {
            uint[] data = storage[index];

            // Keeps only the key bits of word 0 and zeroes the rest, so SetValueWhenCleared can OR
            // the new value in.
            if (myKeyBits < 32)
                data[0] &= myKeyMask;

            for (int i = 1; i < data.Length; i++)
                data[i] = 0;

            SetValueWhenCleared(data, value);
            data[data.Length - 1] |= mySlotOccupiedMask;

            // The indexer returned a fresh array; writing it back is what updates the slot.
            storage[index] = data;
        }

        protected override void SetKeyAndValue(PackedIntArray storage, int index, uint key, uint[] value)
        {
            // Starts from a zeroed array, so only the key, value and occupied bits end up set.
            uint[] data = new uint[storage.ValueInts];
            data[0] = key;
            SetValueWhenCleared(data, value);
            data[data.Length - 1] |= mySlotOccupiedMask;
            storage[index] = data;
        }

        protected override void RemoveValue(PackedIntArray storage, int index)
        {
            storage[index] = myRemovedValue;
        }

        uint GetDataAtWithoutOccupiedBit(uint[] data, int index)
        {
            uint value = data[index];
            // The occupied bit lives only in the last word, so only that word needs it cleared.
            if (index == (data.Length - 1))
                value &= ~mySlotOccupiedMask;
            return value;
        }

        void SetValueWhenCleared(uint[] data, uint[] value)
        {
            int valueLength = value.Length;
            // Rejects values with the wrong word count or with bits above valueBits in the top
            // word.
            if (valueLength != myValueInts || (value[valueLength - 1] & ~myLastValueIntMask) != 0)
                throw new ArgumentOutOfRangeException();

            int keyBits = myKeyBits;

            for (int i = 0; i < valueLength; i++)
            {
                uint valuePart = value[i];

                if (keyBits < 32)
                {
                    data[i] |= valuePart << keyBits;
                    if (i < data.Length - 1)
                    {
                        // Moves the value word's top keyBits bits into the next slot word; the
                        // check avoids writing past the last word.
                        data[i + 1] |= valuePart >> (32 - keyBits);
                    }
                }
                else // keyBits == 32
                {
                    data[i + 1] = valuePart;
                }
            }
        }

        protected override void ClearStorage(PackedIntArray storage)
        {
            storage.Clear();
        }
    }
}
