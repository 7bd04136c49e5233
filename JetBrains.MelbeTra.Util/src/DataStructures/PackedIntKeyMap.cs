/*
 * Hash map from uint keys of keyBits bits to arbitrary values, filling in the slot hooks of
 * CompactMapBase. Each slot's key and state are packed into keyBits + 1 bits of a PackedIntArray.
 * Values sit in a parallel array at the same index. The extra top bit marks an occupied slot: 0
 * means free, key plus that bit means occupied, and all key bits set without it means removed.
 */
using System;

namespace JetBrains.MelbeTra.Util.DataStructures
{
	public struct PackedIntKeyMapStorage<TValue>
	{
		public PackedIntArray PackedArray;
		public readonly TValue[] Values;

		public PackedIntKeyMapStorage(int length, int keyBits)
		{
			PackedArray = new PackedIntArray( length, keyBits + 1 );
			Values = new TValue[ length ];
		}
	}

	public class PackedIntKeyMap<TValue> : CompactMapBase<uint, TValue, PackedIntKeyMapStorage<TValue>, uint>
	{
		readonly int myKeyBits;
		readonly uint myKeyMask;
		readonly uint mySlotOccupiedMask;
		readonly uint[] myRemovedValue;

		public PackedIntKeyMap(int keyBits) : this( keyBits, 1039, 0.7 ) {}
		
		public PackedIntKeyMap(int keyBits, int intialSlotCount, double maxLoadFactor) : base( intialSlotCount, maxLoadFactor )
		{
			// keyBits must stay below 32 so the occupied bit 1 << keyBits still fits in a uint.
			if (keyBits >= 32)
				throw new ArgumentOutOfRangeException();

			myKeyBits = keyBits;
			// Example with keyBits 4: myKeyMask is 0xF and the occupied bit is 0x10. Key 3 is
			// stored as 0x13, and removed slots hold 0x0F.
			myKeyMask = uint.MaxValue >> ( 32 - keyBits );
			mySlotOccupiedMask = ( 1u << keyBits );
			myRemovedValue = new[] { myKeyMask };

			// The validator and storage are set up only after the masks, since ValidateKey and
			// CreateStorage read those fields.
			KeyValidator = ValidateKey;

			InitStorage();
		}

		void ValidateKey(uint key)
		{
			if ( ( key & ~myKeyMask ) != 0 )
				throw new ArgumentOutOfRangeException();
		}

		protected override PackedIntKeyMapStorage<TValue> CreateStorage(int slotCount)
		{
			return new PackedIntKeyMapStorage<TValue>( slotCount, myKeyBits );
		}

		protected override SlotState GetSlotState(PackedIntKeyMapStorage<TValue> storage, int index, out uint key, out uint data)
		{
			uint[] array = storage.PackedArray[ index ];

            data = array[0];
            key = data & myKeyMask;

            if (data == 0)
            {
                return SlotState.FREE;
            }

            // Removed is tested by exact match, so an occupied key 15 at 4 bits, stored as 0x1F,
            // still counts as occupied.
            if (data == myKeyMask)
			{
				return SlotState.REMOVED;
			}

            return SlotState.OCCUPIED;
		}

		protected override TValue GetValue(PackedIntKeyMapStorage<TValue> storage, int index, uint data)
		{
			return storage.Values[ index ];
		}

		protected override void SetValue(PackedIntKeyMapStorage<TValue> storage, int index, TValue value, uint currentData)
		{
			storage.Values[ index ] = value;
		}

		protected override void SetKeyAndValue(PackedIntKeyMapStorage<TValue> storage, int index, uint key, TValue value)
		{
			storage.PackedArray[ index ] = new[] { key | mySlotOccupiedMask };
			storage.Values[ index ] = value;
		}

		protected override void RemoveValue(PackedIntKeyMapStorage<TValue> storage, int index)
		{
			storage.PackedArray[ index ] = myRemovedValue;
			// Resets the value so the removed slot no longer holds a reference to it.
			storage.Values[ index ] = default(TValue);
		}

		protected override void ClearStorage(PackedIntKeyMapStorage<TValue> storage)
		{
			storage.PackedArray.Clear();

			int count = storage.Values.Length;
			for (int i = 0; i < count; i++)
			{
				storage.Values[ i ] = default(TValue);
			}
		}
	}

}
