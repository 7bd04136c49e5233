/*
 * Maps each key to an ArrayList of distinct values held in a Hashtable, creating the list on the
 * first AddValue and dropping the key once RemoveValue empties it. The ordered subclass mirrors
 * keys in a separate list so Keys returns them in first-insertion order. It hooks in through the
 * virtual AddValue, RemoveKey and Clear, and RemoveValue reaches its RemoveKey through virtual
 * dispatch.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util {
  [Obsolete("Use OneToSetMap<TKey,TValue> or OneToListMap<TKey,TValue>instead")]
  public class OneToManyMap: IEnumerable {
    private Hashtable myMap;

    public OneToManyMap(IHashCodeProvider hashCodeProvider, IComparer comparer) {
      myMap = new Hashtable(hashCodeProvider, comparer);
    }

    public OneToManyMap(int capacity) {
      myMap = new Hashtable(capacity);
    }

    public OneToManyMap() {
      myMap = new Hashtable();
    }

    public int Count {
      get { return myMap.Count; }
    }

    public virtual void Clear() {
      myMap.Clear();
    }

    public virtual ICollection Keys {
      get { return myMap.Keys; }
    }

    /// <summary>
    /// Returns the stored list itself, or null for an unknown key; editing it directly bypasses the
    /// duplicate check and the empty-list removal.
    /// </summary>
    public ArrayList GetValues(object key) {
      return (ArrayList)myMap[key];
    }

    public IList this[object key] {
      get { return GetValues(key); }
    }

    public virtual void AddValue(object key, object value) {
      ArrayList collection = GetValues(key);
      if (collection == null) {
        collection = new ArrayList();
        myMap.Add(key, collection);
      }
      // Duplicates are filtered with a linear ArrayList.Contains, so adding the same pair twice
      // leaves one copy.
      if (!collection.Contains(value)) {
        collection.Add(value);
      }
    }

    public virtual void RemoveValue(object key, object value) {
      ArrayList collection = GetValues(key);
      Logger.Assert(collection != null);
      collection.Remove(value);
      // Removing the last value removes the key too, so no key is left mapped to an empty list.
      if (collection.Count == 0) {
        RemoveKey(key);
      }
    }
    
    public virtual void RemoveKey(object key) {
      myMap.Remove(key);     
    }

    public Array GetValues(object key, Type type) {
      ArrayList list = (ArrayList)myMap[key];
      if (list != null) {
        return list.ToArray(type);
      } else {
        return null;
      }
    }

    public bool ContainsKey(object key) {
      return myMap.ContainsKey(key);
    }
    
    public bool ContainsPair(object key, object value) {
      ArrayList v = GetValues(key);
      return v != null && v.Contains(value);
    }

    public bool ContainsValue(object value) {
      foreach(object key in Keys) {
        if (GetValues(key).Contains(value)) return true;
      }
      return false;
    }

    /// <summary>
    /// Yields DictionaryEntry pairs of key and ArrayList straight from the Hashtable, in hash order
    /// even for the ordered subclass.
    /// </summary>
    public IEnumerator GetEnumerator() {
      return myMap.GetEnumerator();
    }
  }

  public class OrderedOneToManyMap: OneToManyMap {
    private ArrayList myItems = new ArrayList();

    public override void Clear() {
      base.Clear();
      myItems.Clear();
    }

    public override ICollection Keys {
      get { return myItems; }
    }

    public override void AddValue(object key, object value) {
      // The key is recorded only when it has no list yet, which is exactly when the base call
      // creates one, so each key appears once in the order list.
      if (GetValues(key) == null) {
        myItems.Add(key);
      }
      base.AddValue(key, value);
    }
    
    public override void RemoveKey(object key) {
      base.RemoveKey(key);
      myItems.Remove(key);
    }
  }
}
