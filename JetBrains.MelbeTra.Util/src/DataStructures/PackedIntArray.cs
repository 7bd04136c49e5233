/*
 * Wraps UncheckedPackedIntArray with a fixed length and value width, so callers index it without
 * passing the bit width. Construction and indexing add range checks. Each element is a uint[] of
 * ValueInts words holding valueBits bits. Because the struct only holds a reference to the packed
 * words, copies of it share the same data.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Util.DataStructures
{
	public struct PackedIntArray
	{
		readonly int myLength;
		readonly int myValueBits;
		UncheckedPackedIntArray myArray;

		public PackedIntArray(int length, int valueBits)
		{
            if (length <= 0)
                throw new ArgumentOutOfRangeException();
            if (valueBits <= 0)
                throw new ArgumentOutOfRangeException();

			myLength = length;
			myValueBits = valueBits;

			myArray = new UncheckedPackedIntArray( length, valueBits );
		}

		/// <summary>
		/// Used by IncreaseValueBits to adopt an array that is already filled, without validating
		/// again.
		/// </summary>
		PackedIntArray(int length, int valueBits, UncheckedPackedIntArray array)
		{
			myLength = length;
			myValueBits = valueBits;

			myArray = array;
		}

		public uint[] this[int index]
		{
			get
			{
				if ( index >= myLength )
				{
					throw new ArgumentOutOfRangeException();
				}
				return myArray[ index, myValueBits ];
			}
			set
			{
				if ( index >= myLength )
				{
					throw new ArgumentOutOfRangeException();
				}
				myArray[ index, myValueBits ] = value;
			}
		}

		public int Length
		{
			get { return myLength; }
		}

		public int ValueBits
		{
			get { return myValueBits; }
		}

		public int ValueInts
		{
			get { return UncheckedPackedIntArray.ValueInts( myValueBits ); }
		}

		public void CopyTo(PackedIntArray array, int count)
		{
			// Both arrays must use the same width, since the copy moves raw packed bits.
			if ( array.ValueBits != myValueBits )
				throw new ArgumentException();

			myArray.CopyTo( array.myArray, count, myValueBits );
		}

		public static PackedIntArray IncreaseValueBits(PackedIntArray oldArray, int newValueBits)
		{
			if (newValueBits <= oldArray.ValueBits)
				throw new ArgumentException();

			// Re-packs every element at the wider width into a new array of the same length; the
			// old array is only read.
			UncheckedPackedIntArray arrayData = UncheckedPackedIntArray.IncreaseValueBits( oldArray.myArray, oldArray.Length, oldArray.ValueBits, newValueBits );
			return new PackedIntArray( oldArray.Length, newValueBits, arrayData );
		}

		public void Clear()
		{
			myArray.Clear();
		}
	}
}
