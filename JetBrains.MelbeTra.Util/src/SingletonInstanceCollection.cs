/*
 * Holds at most one object per Type in a Hashtable keyed by that Type. Assigning null removes the
 * entry, so a null from GetInstance or the indexer always means no instance is registered.
 * Enumerating the collection itself yields only the instances, while GetDictionaryEnumerable
 * yields type-instance DictionaryEntry pairs.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
    public class SingletonInstanceCollection : IEnumerable
    {
        private readonly Hashtable myHashtable = new Hashtable();

        public object GetInstance(Type t)
        {
            return myHashtable[t];
        }

        public void SetInstance(Type t, object o)
        {
            if (o == null)
            {
                myHashtable.Remove(t);
            }
            else
            {
                myHashtable[t] = o;
            }
        }

        public IEnumerable GetInstances()
        {
            return myHashtable.Values;
        }

        public IEnumerable GetTypes()
        {
            return myHashtable.Keys;
        }

        public IEnumerable GetDictionaryEnumerable()
        {
            return myHashtable;
        }

        public object this[Type t]
        {
            get { return GetInstance(t); }
            set { SetInstance(t, value); }
        }

        public IEnumerator GetEnumerator()
        {
            return myHashtable.Values.GetEnumerator();
        }
    }
}
