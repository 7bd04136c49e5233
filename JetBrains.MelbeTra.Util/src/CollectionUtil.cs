/*
 * Static helpers that either copy collections or wrap them. Convert, ToArray and
 * ReadonlyCollection build new storage, so later changes to the source don't reach the result.
 * SupertypeList, SupertypeEnumerable and CollectionAdapter keep a reference to the source and read
 * through it on every call, so they follow its current contents. ConvertList and the IEnumerable
 * overload of Convert hand out those wrappers, letting a sequence of a subtype be used where a
 * sequence of its supertype is expected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// Collection utilities.
	/// </summary>
	public static class CollectionUtil
	{
		/// <summary>
		/// The params array is copied into a new list before wrapping, so later writes to the
		/// caller's array don't show in the returned view.
		/// </summary>
		public static ReadOnlyCollection<T> ReadonlyCollection<T>(params T[] items)
		{
      List<T> c = new List<T>(items);
      return c.AsReadOnly();
		}

		/// <summary>
		/// The constraint TInput: TOutput lets each element be added by implicit conversion. The
		/// result is presized to the source count.
		/// </summary>
		public static List<TOutput> Convert<TOutput, TInput>(IList<TInput> list) where TInput: TOutput
		{
			List<TOutput> result = new List<TOutput>(list.Count);
			for (int i = 0; i < list.Count; i++)
				result.Add(list[i]);

			return result;
		}

    /// <summary>
    /// Items are appended in enumeration order, and duplicates are kept.
    /// </summary>
    public static void AddAll(ArrayList to, IEnumerable e)
    {
      foreach (object item in e)
        to.Add(item);
    }

    /// <summary>
    /// Takes any mapping, not just a subtype-to-supertype one. The result has one entry per source
    /// item, in source order.
    /// </summary>
    public static List<TOutput> Convert<TOutput, TInput>(IList<TInput> list, Converter<TInput, TOutput> converter)
    {
      List<TOutput> result = new List<TOutput>();
      foreach (TInput item in list)
      {
        result.Add(converter(item));
      }

      return result;
    }

    public static T[] ToArray<T>(ICollection<T> collection)
		{
			// The array is sized from Count before CopyTo fills it, so an empty collection yields
			// an empty array.
			T[] result = new T[collection.Count];
			collection.CopyTo(result, 0);
			return result;
		}

		/// <summary>
    /// Gets the first element in a collection without enumerating whole collection
		/// </summary>
		/// <param name="c">The collection.</param>
		/// <returns>The first element</returns>
		public static T GetFirst<T>(ICollection<T> c)
		{		  
			// Only one MoveNext is made, so the cost doesn't grow with collection size.
			IEnumerator<T> enumerator = c.GetEnumerator();
			if (!enumerator.MoveNext())
				throw new InvalidOperationException("Collection is Empty");
			return enumerator.Current;
		}

		#region ConvertList
		/// <summary>
		/// Read operations pass straight to the source list, and Insert, Add, Clear, Remove and the
		/// indexer setter throw. RemoveAt is the one mutator that passes through and removes from
		/// the source.
		/// </summary>
		public class SupertypeList<TIn, TOut>: SupertypeEnumerable<TIn, TOut>, IList<TOut> where TIn: TOut
		{
			private readonly IList<TIn> myIn;

			public SupertypeList(IList<TIn> @in): base(@in)
			{
				myIn = @in;
			}

			public int IndexOf(TOut item)
			{
			  // Only null or an instance of TIn can occur in the source, so any other value
			  // returns -1 without a search. For example, with TIn string and TOut object,
			  // IndexOf(5) gives -1.
			  return (item is TIn || item == null) ? myIn.IndexOf((TIn) (object) item) : -1;
			}

			public void Insert(int index, TOut item)
			{
				throw new InvalidOperationException();
			}

			public void RemoveAt(int index)
			{
				myIn.RemoveAt(index);
			}

			public TOut this[int index]
			{
				get { return myIn[index]; }
				set { throw new InvalidOperationException(); }
			}

			public void Add(TOut item)
			{
				throw new InvalidOperationException();
			}

			public void Clear()
			{
				throw new InvalidOperationException();
			}

			public bool Contains(TOut item)
			{
			  return (item is TIn || item == null) && myIn.Contains((TIn) (object) item);
			}

			public void CopyTo(TOut[] array, int arrayIndex)
			{
        // Indexes the target array directly, so it must have room for Count items starting at
        // arrayIndex.
        for (int i = 0; i < myIn.Count; i++)
          array[arrayIndex + i] = myIn[i];
			}

			public bool Remove(TOut item)
			{
				throw new InvalidOperationException();
			}

			public int Count
			{
				get { return myIn.Count; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}
		}

		/// <summary>
		/// Each GetEnumerator call starts a fresh lazy pass over the source.
		/// </summary>
		public class SupertypeEnumerable<TIn, TOut>: IEnumerable<TOut> where TIn: TOut
		{
            private readonly IEnumerable<TIn> myIn;

            public SupertypeEnumerable(IEnumerable<TIn> @in)
            {
                myIn = @in;
            }

			public IEnumerator<TOut> GetEnumerator()
			{
				foreach(TIn o in myIn)
					yield return o;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				foreach(TIn o in myIn)
					yield return o;
			}
		}

		public static IList<TOut> ConvertList<TIn, TOut>(IList<TIn> @in) where TIn: TOut
		{
			return new SupertypeList<TIn, TOut>(@in);
		}

        public static IEnumerable<TOut> Convert<TIn, TOut>(IEnumerable<TIn> @in) where TIn : TOut
        {
            return new SupertypeEnumerable<TIn, TOut>(@in);
        }

		#endregion

		#region AsCollection

		public class CollectionAdapter<T>: ICollection
		{
			private readonly ICollection<T> myGenericCollection;

			public CollectionAdapter(ICollection<T> genericcollection)
			{
				myGenericCollection = genericcollection;
			}

			public void CopyTo(Array array, int index)
			{
				if (array == null)
					throw new ArgumentNullException("array");
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				// Room is checked before anything is written, so a short array gets no partial
				// copy. For example, Count 3, index 2 and Length 4 gives 5 > 4 and throws.
				if (index + myGenericCollection.Count > array.Length)
					throw new ArgumentException();

				int i = 0;
		    foreach (T item in myGenericCollection)
						array.SetValue(item, index + i++);
			}

			public int Count
			{
				get { return myGenericCollection.Count; }
			}

			public object SyncRoot
			{
				// The adapter itself serves as the lock object, and IsSynchronized reports false.
				get { return this; }
			}

			public bool IsSynchronized
			{
				get { return false; }
			}

			public IEnumerator GetEnumerator()
			{
				return myGenericCollection.GetEnumerator();
			}
		}

		public static ICollection AsCollection<T>(ICollection<T> genericcollection)
		{
			return new CollectionAdapter<T>(genericcollection);
		}

		#endregion
	}
}
