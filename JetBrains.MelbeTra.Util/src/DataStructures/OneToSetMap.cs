/*
 * Maps each key to a set of distinct values. Each set is a HashSet created on the key's first
 * AddValue with room for four entries. RemoveValue drops the key when its set is empty, so Count
 * is the number of keys. The indexer and enumeration return the stored sets themselves, so changes
 * made through them reach the map.
 */
using System.Collections.Generic;
using System.Collections;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class OneToSetMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>
  {
    private Dictionary<TKey, ICollection<TValue>> myMap;

    public OneToSetMap(IEqualityComparer<TKey> equalityComparer)
    {
      myMap = new Dictionary<TKey, ICollection<TValue>>(equalityComparer);
    }

    public OneToSetMap(int capacity)
    {
      myMap = new Dictionary<TKey, ICollection<TValue>>(capacity);
    }
    
    public OneToSetMap()
    {
      myMap = new Dictionary<TKey, ICollection<TValue>>();
    }

    public int Count
    {
      get { return myMap.Count; }
    }

    public void Clear()
    {
      myMap.Clear();
    }

    public ICollection<TKey> Keys
    {
      get { return myMap.Keys; }
    }

    public ICollection<TValue> this[TKey key]
    {
      get
      {
        ICollection<TValue> existingList;
        if (!myMap.TryGetValue(key, out existingList))
          existingList = EmptyArray<TValue>.Instance;
        return existingList;
      }
    }

    public void AddValue(TKey key, TValue value)
    {
      ICollection<TValue> existingList = GetValues(key);
      if (existingList == null)
      {
        existingList = new HashSet<TValue>(4);
        myMap[key] = existingList;
      }
      // Adding a value that is already in the set leaves the set unchanged.
      existingList.Add(value);
    }

    public void RemoveValue(TKey key, TValue value)
    {
      ICollection<TValue> existingList = GetValues(key);
      Logger.Assert(existingList != null);

      bool removed = existingList.Remove(value);
      Logger.Assert(removed);

      // Drops the key so that no key is left mapping to an empty set.
      if (existingList.Count == 0) RemoveKey(key);
    }

    public void RemoveKey(TKey key)
    {
      myMap.Remove(key);
    }

    public bool ContainsKey(TKey key)
    {
      return myMap.ContainsKey(key);
    }

    public bool ContainsPair(TKey key, TValue value)
    {
      ICollection<TValue> existingList = GetValues(key);
      return existingList != null && existingList.Contains(value);
    }

    public bool ContainsValue(TValue value)
    {
      // Checks every key's set, so the cost grows with the number of keys instead of being one
      // hash lookup.
      foreach (KeyValuePair<TKey, ICollection<TValue>> pair in this)
      {
        if (pair.Value.Contains(value))
          return true;
      }
      return false;
    }

    private ICollection<TValue> GetValues(TKey key)
    {
      ICollection<TValue> list;
      if (!myMap.TryGetValue(key, out list))
        return null;
      return list;
    }

    public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator()
    {
      // Returns the dictionary's own enumerator, whose pairs already have the ICollection value
      // type.
      return myMap.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return myMap.GetEnumerator();
    }
  }
}
