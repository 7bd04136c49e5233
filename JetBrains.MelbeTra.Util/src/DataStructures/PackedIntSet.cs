/*
 * Set of uint values below 2^keyBits that exposes ICollection<uint> over a PackedIntSetInternal.
 * Each member is stored as a key mapped to null. Membership, removal and count go straight to the
 * internal map, and enumeration walks its Keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
	public class PackedIntSet : ICollection<uint>
	{
		public const double DEFAULT_MAX_LOAD_FACTOR = 0.7;
		public const int DEFAULT_INITIAL_SLOT_COUNT = 1039;

		private readonly PackedIntSetInternal myImpl;

		public PackedIntSet(int keyBits)
		{
			myImpl = new PackedIntSetInternal(keyBits);
		}

		public PackedIntSet(int keyBits, int intialSlotCount, double maxLoadFactor)
		{
			myImpl = new PackedIntSetInternal(keyBits, intialSlotCount, maxLoadFactor);
		}

		#region ICollection<uint> Members

		public void Add(uint item)
		{
			// Adds by storing null under the key through the map's indexer.
			myImpl[item] = null;
		}

		public void Clear()
		{
			myImpl.Clear();
		}

		public bool Contains(uint item)
		{
			return myImpl.ContainsKey(item);
		}

		public void CopyTo(uint[] array, int arrayIndex)
		{
			CopyTo(this, array, arrayIndex);
		}

		static void CopyTo<T>(ICollection<T> collection, T[] array, int index)
		{
			foreach (T item in collection)
			{
				// Throws IndexOutOfRangeException when the array has too little room past index.
				array[index++] = item;
			}
		}

		public bool Remove(uint item)
		{
			return myImpl.Remove(item);
		}

		public int Count
		{
			get { return myImpl.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IEnumerable<uint> Members

		public IEnumerator<uint> GetEnumerator()
		{
			return myImpl.Keys.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		public void Compact()
		{
			myImpl.Compact();
		}
	}
}
