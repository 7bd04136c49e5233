/*
 * Tables and a list that refer to their objects through weak references, so storing something here
 * does not keep it alive. WeakHashtable holds keys and values weakly, WeakToStrongHashtable holds
 * only keys weakly, and WeakList holds its items weakly. Stored keys are EquableWeakReference
 * wrappers while lookups pass the raw key, so the custom comparers let whichever side is a wrapper
 * decide equality, and a raw key is found only if it hashes like its wrapper. Collected entries
 * stay in a table and count in Count until ClearDeadElements or Clear drops them. In the
 * non-generic WeakHashtable, a read that finds the value dead also drops the entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util {
  public class WeakHashtable {
    private Hashtable myData;

    /// <summary>
    /// The result wraps the same underlying Hashtable, so both objects see the same entries.
    /// </summary>
    public static WeakHashtable Synchronized(WeakHashtable weakHashtable) {
      return new WeakHashtable(Hashtable.Synchronized(weakHashtable.myData));
    }

    private WeakHashtable(Hashtable hashTable) {
      myData = hashTable;
    }

    private class EquableWeakReferenceComparer: IComparer {
      public static readonly EquableWeakReferenceComparer Instance = new EquableWeakReferenceComparer();
      /// <summary>
      /// Returns 0 for equal and 1 otherwise, which is all the Hashtable needs for key matching.
      /// When the second argument is a wrapper, its Equals decides; otherwise the first argument's
      /// Equals does.
      /// </summary>
      public int Compare(object x, object y) {
        EquableWeakReference weakX = y as EquableWeakReference;
        if (weakX != null) {
          if (!weakX.Equals(x)) return 1;
        } else {
          if (!x.Equals(y)) return 1;
        }
        return 0;
      }
    }

    public WeakHashtable() {
      // A null hash provider makes the Hashtable use each key's own GetHashCode, both for stored
      // wrappers and for raw lookup keys.
      myData = new Hashtable(null, EquableWeakReferenceComparer.Instance);
    }

    public WeakHashtable(int size) {
      myData = new Hashtable(size, null, EquableWeakReferenceComparer.Instance);
    }

    public object this[object key] {
      get {
        if(key == null) throw new ArgumentNullException("WeakHashtable.get_Item");
        WeakReference weakTarget = myData[key] as WeakReference;
        if(weakTarget == null) return null;
        // A collected value removes its entry on the spot, so the getter returns null and later
        // lookups miss the entry.
        if (weakTarget.Target == null) {
          myData.Remove(key);
        }
        return weakTarget.Target;
      }
      set {
        if(key == null) throw new ArgumentNullException("WeakHashtable.set_Item");
        // A null value is ignored and leaves any existing entry in place; use Remove to delete an
        // entry.
        if(value == null) return;
        
        myData[new EquableWeakReference(key)] = new WeakReference(value);
      }
    }

    public bool ContainsKey(object key) {
      // Goes through the getter, so a key whose value was collected reports false and is purged as
      // a side effect.
      return this[key] != null;
    }

    public void Remove(object key) {
      myData.Remove(key);
    }

    public void Clear() {
      myData.Clear();
    }

    /// <summary>
    /// Removes in place every entry whose key or value is no longer alive.
    /// </summary>
    public void ClearDeadElements() {
      // Dead entries are gathered first and removed afterwards because a Hashtable cannot be
      // changed while it is being enumerated. The lock on SyncRoot keeps other holders of that
      // lock out between the scan and the removals.
      lock (myData.SyncRoot) {
        ArrayList deadKeys = new ArrayList();
        foreach (DictionaryEntry entry in myData) {
          WeakReference weakKey = (WeakReference)entry.Key;
          WeakReference weakValue = (WeakReference)entry.Value;
          // An entry is dead when either its key or its value has been collected.
          if (!(weakKey.Target != null && weakKey.IsAlive &&
                weakValue.Target != null && weakValue.IsAlive)) {
            deadKeys.Add(weakKey);
          }
        }
        foreach (object keyRef in deadKeys) {
          myData.Remove(keyRef);
        }
      }
    }

    /// <summary>
    /// Copies out the live targets and skips collected ones, so the result can be shorter than
    /// Count, and holding the result keeps those objects alive.
    /// </summary>
    private static ICollection MakeStrongCollection(IEnumerable enumerable) {
      ArrayList result = new ArrayList();
      foreach (WeakReference reference in enumerable) {
        object o = reference.Target;
        if (o != null) {
          result.Add(o);
        }
      }
      return result;
    }

    public ICollection Values {
      get {
        return MakeStrongCollection(myData.Values);
      }
    }

    public ICollection Keys {
      get {
        return MakeStrongCollection(myData.Keys);
      }
    }

    public int Count {
      // Includes entries whose key or value has been collected.
      get { return myData.Count; }
    }
  }

  public class WeakHashtable<TKey, TValue> where TKey: class where TValue:class {
    private class WeakReferencesComparer: IEqualityComparer {
      public static readonly WeakReferencesComparer Instance = new WeakReferencesComparer();

      /// <summary>
      /// Every stored key must be a wrapper: if neither argument is one, the comparison throws
      /// InvalidOperationException.
      /// </summary>
      bool IEqualityComparer.Equals(object x, object y) {
        EquableWeakReference weakKey = x as EquableWeakReference;
        if (weakKey != null)
          return weakKey.Equals(y);
        else {
          EquableWeakReference weakValue = y as EquableWeakReference;
          if (weakValue != null)
            return weakValue.Equals(x);
          else
            throw new System.InvalidOperationException();
        }
      }

      int IEqualityComparer.GetHashCode(object obj) {
        // Uses the object's own hash, so a raw key and its wrapper must produce the same value for
        // lookups to hit.
        return obj.GetHashCode();
      }
    }

    private Hashtable myData;

    private WeakHashtable(Hashtable hashTable) {
      myData = hashTable;
    }

    public WeakHashtable() {
      myData = new Hashtable(WeakReferencesComparer.Instance);
    }

    public WeakHashtable(int size) {
      myData = new Hashtable(size, WeakReferencesComparer.Instance);
    }

    public TValue this[TKey key] {
      get {
        if(key == null) throw new ArgumentNullException("WeakHashtable.get_Item");
        WeakReference weakTarget = myData[key] as WeakReference;
        // Unlike the non-generic getter, this does not purge: a missing key and a collected value
        // both give null, and the entry stays.
        if(weakTarget == null) return null;
        return (TValue)weakTarget.Target;
      }
      set {
        if(key == null) throw new ArgumentNullException("WeakHashtable.set_Item");
        if(value == null) return;
        
        myData[new EquableWeakReference(key)] = new WeakReference(value);
      }
    }

    public bool ContainsKey(TKey key) {
      return this[key] != null;
    }

    public void Remove(TKey key) {
      myData.Remove(key);
    }

    public void Clear() {
      myData.Clear();
    }

    public void ClearDeadElements() {
      // Builds a fresh table of live entries and swaps it in instead of removing in place, which
      // avoids changing the table during enumeration; no lock is taken.
      Hashtable newData = new Hashtable(myData.Count, WeakReferencesComparer.Instance);
      foreach (DictionaryEntry entry in myData) {
        WeakReference weakKey = (WeakReference)entry.Key;
        WeakReference weakValue = (WeakReference)entry.Value;
        if (weakKey.Target != null && weakKey.IsAlive &&
            weakValue.Target != null && weakValue.IsAlive) {
          newData[weakKey] = weakValue;              
        }
      }
      myData = newData;
    }

    private static ICollection<T> MakeStrongCollection<T>(IEnumerable enumerable) {
      List<T> result = new List<T>();
      foreach (WeakReference reference in enumerable) {
        object o = reference.Target;
        if (o != null) {
          result.Add((T)o);
        }
      }
      return result;
    }

    public ICollection<TValue> Values {
      get {
        return MakeStrongCollection<TValue>(myData.Values);
      }
    }

    public ICollection<TKey> Keys {
      get {
        return MakeStrongCollection<TKey>(myData.Keys);
      }
    }

    public int Count {
      get {
        return myData.Count;
      }
    }
  }

  public class WeakList: IEnumerable, ICloneable {
    /// <summary>
    /// Hands out strong references to live items and skips collected ones; Current keeps the last
    /// item alive until the next MoveNext or Reset.
    /// </summary>
    private class WeakReferenceEnumerator: IEnumerator {
      private IEnumerator myEnumerator;
      private object myCurrent;

      public WeakReferenceEnumerator(IEnumerator enumerator) {
        myEnumerator = enumerator;
      }

      public void Reset() {
        myCurrent = null;
        myEnumerator.Reset();
      }


      public object Current {
        get {
          return myCurrent;
        }
      }

      public bool MoveNext() {
        myCurrent = null;
        do {
          if (!myEnumerator.MoveNext()) return false;
          myCurrent = ((WeakReference)myEnumerator.Current).Target;
        } while (myCurrent == null);
        return true;
      }
    }

    private ArrayList myList;

    public WeakList() {
      myList = new ArrayList();
    }

    private WeakList(ArrayList list) {
      myList = list;
    }

    public int Add(object o) {
      // Pruning only when the backing array is full reuses the slots of collected items before the
      // ArrayList grows. The returned index can shift after a later prune.
      if (myList.Capacity == myList.Count) {
        ClearInvalidReferences();
      }
      return myList.Add(new EquableWeakReference(o));
    }

    public void Remove(object o) {
      // Matching depends on the fresh wrapper comparing equal to a stored one, and
      // ArrayList.Remove drops only the first match.
      myList.Remove(new EquableWeakReference(o));
    }

    public bool Contains(object o) {
      return myList.Contains(new EquableWeakReference(o));
    }

    public void Clear() {
      myList.Clear();
    }

    public Array ToArray(Type t) {
      ArrayList temporary = new ArrayList();
      foreach(object o in this) temporary.Add(o);
      return temporary.ToArray(t);
    }

    public IEnumerator GetEnumerator() {
      return new WeakReferenceEnumerator(myList.GetEnumerator());
    }

    public int Count {
      get {
        // Prunes first, so the result counts only the items alive at that moment.
        ClearInvalidReferences();
        return myList.Count;
      }
    }

    public object First {
      get {
        // Scans from the front without pruning and returns the first live item, or null when none
        // is alive.
        for (int i = 0; i < myList.Count; i++) {
          object reference = ((WeakReference)myList[i]).Target;
          if (reference != null) return reference;
        }
        return null;
      }
    }

    public object Last {
      get {
        for (int i = myList.Count-1; i >= 0; i--) {
          object reference = ((WeakReference)myList[i]).Target;
          if (reference != null)return reference;
        }
        return null;
      }
    }

    public void ClearInvalidReferences() {
      // Compacts in place and keeps the order: i reads each slot and j marks the next slot to
      // keep. For [A, dead, B, dead], A stays at 0, B moves to 1, and RemoveRange(2, 2) leaves [A,
      // B].
      int count = myList.Count;
      int i = 0;
      int j = 0;
      for (; i < count; i++) {
        EquableWeakReference r = myList[i] as EquableWeakReference;
        if (r != null && r.IsAlive) {
          if (i != j) myList[j] = r;
          j++;
        }
      }
      myList.RemoveRange(j, count - j);
    }

    /// <summary>
    /// Reports whether a prune would remove anything, without changing the list.
    /// </summary>
    public bool HasInvaldReferences() {
      foreach (EquableWeakReference r in myList)
        if (r == null || !r.IsAlive) return true;
      return false;
    }

    public object Clone() {
      // Copies the list of wrappers, so the clone shares the same weak references but adds,
      // removes and prunes independently.
      return new WeakList((ArrayList)myList.Clone());
    }
  }

  /// <summary>
  /// Holds keys weakly but values strongly, so a value stays alive while its entry exists, even
  /// after its key is collected, and a value that refers to its own key keeps that key reachable.
  /// </summary>
  public class WeakToStrongHashtable {
    private Hashtable myData;

    public static WeakToStrongHashtable Synchronized(WeakToStrongHashtable weakHashtable) {
      return new WeakToStrongHashtable(Hashtable.Synchronized(weakHashtable.myData));
    }

    private WeakToStrongHashtable(Hashtable hashTable) {
      myData = hashTable;
    }

    private class WeakReferencesComparer: IComparer {
      public static readonly WeakReferencesComparer Instance = new WeakReferencesComparer();
      /// <summary>
      /// Unwraps whichever arguments are weak references and compares their targets with
      /// object.Equals, so a collected key, whose Target is null, no longer matches any live key.
      /// </summary>
      public int Compare(object x, object y) {
        WeakReference weakX = x as WeakReference;
        WeakReference weakY = y as WeakReference;
        if (weakX == null) {
          Logger.Assert(weakY != null);
          if (!Equals(weakY.Target, x)) return 1;
        } else {
          if (weakY == null) {
            if (!Equals(weakX.Target, y)) return 1;
          } else {
            if (!Equals(weakX.Target, weakY.Target)) return 1;
          }
        }
        return 0;
      }
    }

    public WeakToStrongHashtable() {
      myData = new Hashtable(null, WeakReferencesComparer.Instance);
    }

    public WeakToStrongHashtable(int size) {
      myData = new Hashtable(size, null, WeakReferencesComparer.Instance);
    }

    public object this[object key] {
      get {
        // A null key raises InvalidOperationException here rather than ArgumentNullException, and
        // a missing key returns null.
        if(key == null) throw new InvalidOperationException("WeakToStrongHashtable.get_Item");
        return myData[key];
      }
      set {
        if(key == null) throw new InvalidOperationException("WeakToStrongHashtable.set_Item");
        myData[new EquableWeakReference(key)] = value;
      }
    }

    public void Remove(object key) {
      myData.Remove(key);
    }

    public void Clear() {
      myData.Clear();
    }

    private static ICollection MakeStrongCollection(IEnumerable enumerable) {
      ArrayList result = new ArrayList();
      foreach (WeakReference reference in enumerable) {
        object o = reference.Target;
        if (o != null) {
          result.Add(o);
        }
      }
      return result;
    }

    public ICollection Values {
      // Returns the Hashtable's own value collection, including the values of keys that were
      // collected.
      get { return myData.Values; }
    }

    public ICollection Keys {
      get {
        return MakeStrongCollection(myData.Keys);
      }
    }

    public void ClearDeadElements() {
      ArrayList deadKeys = new ArrayList();
      // Only key liveness matters here because values are held strongly. Removals wait until the
      // scan ends, and unlike WeakHashtable no lock is taken.
      foreach(object keyRef in myData.Keys) {
        WeakReference reference = (WeakReference)keyRef;
        if (reference.Target == null || !reference.IsAlive) {
          deadKeys.Add(reference);
        }
      }
      foreach(object keyRef in deadKeys) {
        myData.Remove(keyRef);
      }
    }

    public bool ContainsKey(object key) {
      return myData.ContainsKey(key);
    }

    public int Count {
      get {
        return myData.Count;
      }
    }
  }

  /// <summary>
  /// Same layout as the non-generic weak-to-strong table but built on a Dictionary, whose indexer
  /// throws KeyNotFoundException for an absent key, so TryGetValue is the way to probe.
  /// </summary>
  public class WeakToStrongHashtable<TKey, TValue> where TKey:class {
    private class WeakReferencesComparer: IEqualityComparer<object> {
      public static readonly WeakReferencesComparer Instance = new WeakReferencesComparer();

      bool IEqualityComparer<object>.Equals(object x, object y) {
        EquableWeakReference weakKey = x as EquableWeakReference;
        if (weakKey != null)
          return weakKey.Equals(y);
        else {
          EquableWeakReference weakValue = y as EquableWeakReference;
          if (weakValue != null)
            return weakValue.Equals(x);
          else
            throw new System.InvalidOperationException();
        }
      }

      int IEqualityComparer<object>.GetHashCode(object obj) {
        return obj.GetHashCode();
      }
    }

    private Dictionary<object, TValue> myData;

    public WeakToStrongHashtable() {
      myData = new Dictionary<object, TValue>(WeakReferencesComparer.Instance);
    }

    public WeakToStrongHashtable(int size) {
      myData = new Dictionary<object, TValue>(size, WeakReferencesComparer.Instance);
    }

    public TValue this[TKey key] {
      get {
        if(key == null) throw new InvalidOperationException("WeakToStrongHashtable.get_Item");
        return myData[key];
      }
      set {
        if(key == null) throw new InvalidOperationException("WeakToStrongHashtable.set_Item");
        myData[new EquableWeakReference(key)] = value;
      }
    }

    public bool TryGetValue(TKey key, out TValue value) {
      return myData.TryGetValue(key, out value);
    }

    public void Remove(object key) {
      myData.Remove(key);
    }

    public void Clear() {
      myData.Clear();
    }

    public ICollection<TValue> Values {
      // A live view of the dictionary's values, including those whose keys were collected.
      get { return myData.Values; }
    }

    public ICollection<TKey> Keys {
      get {
        List<TKey> result = new List<TKey>();
        foreach (WeakReference reference in myData.Keys) {
          object o = reference.Target;
          if (o != null) {
            result.Add((TKey)o);
          }
        }
        return result;
      }
    }

    public void ClearDeadElements() {
      ArrayList deadKeys = new ArrayList();
      // Dead keys are gathered first because a Dictionary cannot be modified while its Keys are
      // being enumerated.
      foreach(object keyRef in myData.Keys) {
        WeakReference reference = (WeakReference)keyRef;
        if (reference.Target == null || !reference.IsAlive) {
          deadKeys.Add(reference);
        }
      }
      foreach(object keyRef in deadKeys) {
        myData.Remove(keyRef);
      }
    }

    public bool ContainsKey(TKey key) {
      return myData.ContainsKey(key);
    }

    public int Count {
      get {
        return myData.Count;
      }
    }
  }
}
