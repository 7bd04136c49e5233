/*
 * Lazily allocated set wrappers, in non-generic and generic forms, that keep the inner set null
 * until the first element arrives and drop it again when Remove empties it. Contains, IsEmpty, the
 * public GetEnumerator and ToArray treat a null set as empty and return false, an empty enumerator
 * or an empty array without allocating. Both are structs, so a copy taken before the first Add
 * keeps its own null field and does not see elements added later through the original. Copies
 * taken after allocation share one set until one of them nulls its own field.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Util.DataStructures
{
    public struct HashSetWrapper : IEnumerable
    {
        /// <summary>
        /// Null both before the first Add and after Remove empties the set; IsEmpty and every query
        /// check this first.
        /// </summary>
        private HashSet myHashSet;

        public void Add(object o)
        {
            if (myHashSet == null)
            {
                myHashSet = new HashSet();
            }
            myHashSet.Add(o);
        }

        public void AddAll(System.Array array)
        {
            // An empty input returns before allocating, so AddAll of nothing leaves an unallocated
            // wrapper unallocated.
            if (array.Length == 0)
            {
                return;
            }
            if (myHashSet == null)
            {
                myHashSet = new HashSet();
            }
            myHashSet.AddAll(array);
        }

        /// <summary>
        /// May return null, so callers must check before using it.
        /// </summary>
        public HashSet HashSet
        {
            get { return myHashSet; }
        }

        public bool Contains(object o)
        {
            if (myHashSet == null)
            {
                return false;
            }
            return myHashSet.Contains(o);
        }

        public IEnumerator GetEnumerator()
        {
            if (myHashSet == null)
            {
                return EmptyEnumerator.INSTANCE;
            }
            return myHashSet.GetEnumerator();
        }

        public System.Array ToArray(System.Type t)
        {
            if (myHashSet == null)
            {
                // Builds a zero-length array of the requested element type, so callers get a
                // correctly typed result even when nothing was ever added.
                return System.Array.CreateInstance(t, 0);
            }
            return myHashSet.ToArray(t);
        }

        public bool IsEmpty
        {
            get { return myHashSet == null || myHashSet.IsEmpty; }
        }

        public void Remove(object element)
        {
            if (myHashSet == null)
            {
                return;
            }
            myHashSet.Remove(element);
            // Releasing the emptied set restores the unallocated state; for example, Add(x) then
            // Remove(x) leaves the field null again.
            if (myHashSet.IsEmpty)
            {
                myHashSet = null;
            }
        }
    }

    public struct HashSetWrapper<T> : IEnumerable<T>
    {
        private HashSet<T> myHashSet;

        public void Add(T t)
        {
            if (myHashSet == null)
            {
                myHashSet = new HashSet<T>();
            }
            myHashSet.Add(t);
        }

        /// <summary>
        /// Same early return on an empty collection as the non-generic AddAll, so no set is created
        /// for zero elements.
        /// </summary>
        public void AddAll(System.Collections.Generic.ICollection<T> array)
        {
            if (array.Count == 0)
            {
                return;
            }
            if (myHashSet == null)
            {
                myHashSet = new HashSet<T>();
            }
            myHashSet.AddAll(array);
        }

        public HashSet<T> HashSet
        {
            get { return myHashSet; }
        }

        public bool Contains(T t)
        {
            if (myHashSet == null)
            {
                return false;
            }
            return myHashSet.Contains(t);
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            throw new System.InvalidOperationException();
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            if (myHashSet == null)
            {
                return EmptyEnumerator<T>.INSTANCE;
            }
            return myHashSet.GetEnumerator();
        }

        public T[] ToArray()
        {
            if (myHashSet == null)
            {
                // Returns a shared empty array instance rather than allocating one per call.
                return EmptyArray<T>.Instance;
            }
            return myHashSet.ToArray();
        }

        public bool IsEmpty
        {
            get { return myHashSet == null || myHashSet.IsEmpty; }
        }

        public void Remove(T element)
        {
            if (myHashSet == null)
            {
                return;
            }
            myHashSet.Remove(element);
            if (myHashSet.IsEmpty)
            {
                myHashSet = null;
            }
        }
    }
}
