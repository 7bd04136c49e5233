/*
 * Key-only storage behind PackedIntSet: a CompactMapBase whose slots hold keyBits + 1 bits in a
 * PackedIntArray and carry no value. The top bit marks an occupied slot and a zero slot is free.
 * Any other pattern without the top bit, such as the shared REMOVED_VALUE of 1, is removed.
 */
using System;

namespace JetBrains.MelbeTra.Util.DataStructures
{
	public class PackedIntSetInternal : CompactMapBase<uint, object, PackedIntArray, object>
	{
		readonly int myKeyBits;
		readonly uint myKeyMask;
		readonly uint mySlotOccupiedMask;

		static readonly uint[] REMOVED_VALUE = new[] { 1U };

		public PackedIntSetInternal(int keyBits) : this(keyBits, 1039, 0.7) {}

		public PackedIntSetInternal(int keyBits, int intialSlotCount, double maxLoadFactor)
			: base(intialSlotCount, maxLoadFactor)
		{
			// Capping keyBits at 31 keeps the occupied bit 1 << keyBits inside a uint.
			if (keyBits > 31)
				throw new ArgumentOutOfRangeException();

			myKeyBits = keyBits;
			myKeyMask = uint.MaxValue >> ( 32 - keyBits );
			// Example with keyBits 10: the key mask is 0x3FF and the occupied bit is 0x400, so key
			// 5 is stored as 0x405.
			mySlotOccupiedMask = (1u << keyBits);

			KeyValidator = ValidateKey;

			InitStorage();
		}

		void ValidateKey(uint key)
		{
			if ( ( key & ~myKeyMask ) != 0 )
				throw new ArgumentOutOfRangeException();
		}

		protected override PackedIntArray CreateStorage(int slotCount)
		{
			return new PackedIntArray( slotCount, myKeyBits + 1 );
		}

		protected override SlotState GetSlotState(PackedIntArray storage, int index, out uint key, out object data)
		{
			data = null;
			uint packedKey = storage[ index ][ 0 ];
			key = packedKey & myKeyMask;
			// Occupied is tested first, so key 0 (just the occupied bit) and key 1 are not taken
			// for free or removed.
			if ((packedKey & mySlotOccupiedMask) != 0)
				return SlotState.OCCUPIED;

			if (packedKey == 0)
				return SlotState.FREE;

			return SlotState.REMOVED;
		}

		protected override object GetValue(PackedIntArray storage, int index, object data)
		{
			// No values are stored, so every lookup yields null.
			return null;
		}

		protected override void SetValue(PackedIntArray storage, int index, object value, object currentData)
		{
			uint[] keyData = storage[ index ];
			uint packedKey = keyData[ 0 ];
			packedKey &= myKeyMask;
			packedKey |= mySlotOccupiedMask;
			keyData[ 0 ] = packedKey;
			// The indexer getter returns a fresh array, so the slot changes only when the array is
			// written back.
			storage[ index ] = keyData;
		}

		protected override void SetKeyAndValue(PackedIntArray storage, int index, uint key, object value)
		{
			uint[] packedKey = new[] { key | mySlotOccupiedMask };
			storage[ index ] = packedKey;
		}

		protected override void RemoveValue(PackedIntArray storage, int index)
		{
			// The setter copies the bits into storage, so the shared static array itself is never
			// modified.
			storage[index] = REMOVED_VALUE;
		}

		protected override void ClearStorage(PackedIntArray storage)
		{
			storage.Clear();
		}
	}
}
