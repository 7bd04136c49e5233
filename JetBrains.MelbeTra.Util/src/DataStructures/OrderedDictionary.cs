/*
 * Keeps a key-to-value map whose enumeration follows insertion order. A Dictionary holds the pairs
 * and a List holds the keys in the order they first arrived. Every mutator updates both so they
 * stay in step. Enumeration walks the list and looks each key up in the dictionary, and Keys hands
 * out that same list.
 */
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
	public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		readonly Dictionary<TKey, TValue> myDictionary = new Dictionary<TKey, TValue>();
		/// <summary>
		/// Holds each dictionary key once, in the order it was first inserted.
		/// </summary>
		readonly List<TKey> myList = new List<TKey>();

		#region IDictionary<TKey,TValue> Members
		public bool ContainsKey( TKey key )
		{
			return myDictionary.ContainsKey( key );
		}

		public void Add(TKey key, TValue value)
		{
			// Dictionary.Add runs first, so a duplicate key throws before the list can get a
			// second copy of it.
			myDictionary.Add( key, value );
			myList.Add( key );
		}

		public bool Remove(TKey key)
		{
			bool removed = myDictionary.Remove( key );
			if ( removed )
			{
				// List.Remove scans linearly, so removal takes time proportional to the number of
				// keys.
				myList.Remove( key );
			}
			return removed;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return myDictionary.TryGetValue( key, out value );
		}

		public TValue this[ TKey key ]
		{
			get { return myDictionary[ key ]; }
			set
			{
				// Only a new key is appended; overwriting an existing key keeps its original
				// position.
				if ( !myDictionary.ContainsKey( key ) )
				{
					myList.Add( key );
				}
				myDictionary[ key ] = value;
			}
		}

		public ICollection<TKey> Keys
		{
			get { return myList; }
		}

		public ICollection<TValue> Values
		{
			get { return myDictionary.Values; }
		}
		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> Members
		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add( item.Key, item.Value );
		}

		public void Clear()
		{
			myDictionary.Clear();
			myList.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			TValue value;
			if (!TryGetValue(item.Key, out value))
				return false;

			// Values are matched with object.Equals, so two null values count as equal.
			return Equals(value, item.Value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			CopyTo(this, array, arrayIndex);
		}

		static void CopyTo<T>(ICollection<T> collection, T[] array, int index)
		{
			foreach (T item in collection)
			{
				array[index++] = item;
			}
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes only when both the key and the value match; a key holding a different value
			// stays.
			if (Contains(item))
			{
				Remove(item.Key);
				return true;
			}
			return false;
		}

		public int Count
		{
			get { return myDictionary.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}
		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> Members

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// The delegate looks each value up as it is enumerated, so pairs come out in myList
			// order.
			return new ConvertedEnumerator<TKey,KeyValuePair<TKey,TValue>>( myList.GetEnumerator(), delegate(TKey input) { return new KeyValuePair<TKey,TValue>( input, myDictionary[ input ] ); } );
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
