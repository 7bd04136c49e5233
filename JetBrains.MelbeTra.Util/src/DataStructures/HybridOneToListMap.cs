/*
 * Maps each key to a list of values, but keeps keys that have exactly one value in a plain
 * key-to-value dictionary so the single-value case needs no list. AddValue moves a key to the list
 * dictionary when its second value arrives, and RemoveValue moves it back when only one value is
 * left, so a key is held in at most one of the two dictionaries. The indexer, ContainsPair and
 * enumeration look in the list dictionary first and show single values as one-element arrays.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class HybridOneToListMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
  {
    /// <summary>
    /// Keys holding two or more values; RemoveValue moves a key out as soon as its list drops to
    /// one element.
    /// </summary>
    private Dictionary<TKey, IList<TValue>> myMap1;
    /// <summary>
    /// Keys holding exactly one value, stored without a list.
    /// </summary>
    private Dictionary<TKey, TValue> myMap2;

    public HybridOneToListMap(IEqualityComparer<TKey> equalityComparer)
    {
      myMap1 = new Dictionary<TKey, IList<TValue>>(equalityComparer);
      myMap2 = new Dictionary<TKey, TValue>(equalityComparer);
    }

    public HybridOneToListMap()
    {
      myMap1 = new Dictionary<TKey, IList<TValue>>();
      myMap2 = new Dictionary<TKey, TValue>();
    }

    public int Count
    {
      // Counts keys, not values. Adding the two counts is exact because no key is in both
      // dictionaries.
      get { return myMap1.Count + myMap2.Count; }
    }

    public void Clear()
    {
      myMap1.Clear();
      myMap2.Clear();
    }

    public ICollection<TKey> Keys
    {
      get { return new MergedCollection<TKey>(myMap1.Keys, myMap2.Keys); }
    }

    public IList<TValue> this[TKey key]
    {
      get
      {
        IList<TValue> valueList;
        if (myMap1.TryGetValue(key, out valueList))
        {
          // The stored list itself is returned, so changes made through it reach the map directly.
          return valueList;
        }

        TValue singleValue;
        if (myMap2.TryGetValue(key, out singleValue))
        {
          // A new array on every call, so writing to it does not change the map.
          return new[] { singleValue };
        }

        return EmptyArray<TValue>.Instance;
      }
    }

    public void AddValue(TKey key, TValue value)
    {
      // try with a list first
      IList<TValue> existingList;
      if (myMap1.TryGetValue(key, out existingList))
      {
        existingList.Add(value);
        return;
      }

      // try with a single value
      TValue existingValue;
      if (myMap2.TryGetValue(key, out existingValue))
      {
        // got an existing value. Have to switch from myMap2 to myMap1.
        existingList = new List<TValue>();
        existingList.Add(existingValue);
        existingList.Add(value);

        myMap1.Add(key, existingList);
        myMap2.Remove(key);
        return;
      }

      myMap2.Add(key, value);
    }

    public void RemoveValue(TKey key, TValue value)
    {
      IList<TValue> existingList;
      if (myMap1.TryGetValue(key, out existingList))
      {
        Logger.Assert(existingList.Count > 1);

        bool removed = existingList.Remove(value);
        Logger.Assert(removed);

        // Example: removing a from k -> [a, b] leaves [b], so k moves back to myMap2 as k -> b. If
        // the value was not in the list, the count is unchanged and the list stays.
        if (existingList.Count == 1)
        {
          myMap1.Remove(key);
          myMap2.Add(key, existingList[0]);
        }
        return;
      }

      // If the key is in neither dictionary, the Dictionary indexer throws KeyNotFoundException
      // here.
      Logger.Assert(myMap2[key].Equals(value));
      myMap2.Remove(key);
    }

    public void RemoveKey(TKey key)
    {
      myMap1.Remove(key);
      myMap2.Remove(key);
    }

    public bool ContainsKey(TKey key)
    {
      return myMap1.ContainsKey(key) || myMap2.ContainsKey(key);
    }

    public bool ContainsValue(TValue value)
    {
      // Goes through the enumerator and checks every key's values, so the cost grows with the
      // total number of values.
      foreach (KeyValuePair<TKey, IList<TValue>> pair in this)
      {
        if (pair.Value.Contains(value))
          return true;
      }
      return false;
    }

    public bool ContainsPair(TKey key, TValue value)
    {
      IList<TValue> existingList;
      if (myMap1.TryGetValue(key, out existingList))
      {
        return existingList.Contains(value);
      }

      TValue singleValue;
      // The static Equals handles a null stored value or a null argument.
      return myMap2.TryGetValue(key, out singleValue) && Equals(singleValue, value);
    }


    public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator()
    {
      // Each single value is wrapped in a new one-element array, so both dictionaries yield the
      // same pair type.
      IEnumerable<KeyValuePair<TKey, IList<TValue>>> convertedMap2 =
        new ConvertedEnumerable<KeyValuePair<TKey, TValue>, KeyValuePair<TKey, IList<TValue>>>(myMap2,
                                                                                               delegate(KeyValuePair<TKey, TValue> input)
                                                                                                 {
                                                                                                   return
                                                                                                     new KeyValuePair
                                                                                                       <TKey,
                                                                                                       IList<TValue>>(
                                                                                                       input.Key,
                                                                                                       new[]
                                                                                                         {
                                                                                                           input.Value
                                                                                                         });
                                                                                                 });
      // Pairs from the list dictionary come first, then the converted single-value pairs.
      return new MergedEnumerator<KeyValuePair<TKey, IList<TValue>>>(myMap1, convertedMap2);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
