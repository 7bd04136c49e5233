/*
 * Implements IDictionary as an open-addressing hash table with double hashing, and leaves the
 * per-slot layout to subclasses through the abstract storage methods. Lookups go through Index and
 * insertions through InsertionIndex. Both walk the same probe sequence: start at the unsigned hash
 * modulo the slot count, then step backwards by ProbeDistance with wraparound. Removals leave
 * REMOVED markers that keep chains intact until Resize rebuilds the table. myVersion changes on
 * structural edits, which lets the enumerators and the Keys and Values views detect changes made
 * during enumeration.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public abstract class CompactMapBase<TKey, TValue, TStorage, TData>
    : IDictionary<TKey, TValue>
  {
    public const double DEFAULT_MAX_LOAD_FACTOR = 0.7;
    /// <summary>
    /// The requested count passes through PrimeFinder.NextPrime, so the table starts at whatever
    /// size that returns for this number.
    /// </summary>
    public const int DEFAULT_INITIAL_SLOT_COUNT = 1039;

    private readonly double myMaxLoadFactor;
    /// <summary>
    /// Optional. When set, it is called with the key before hashing in TryGetValue, Insert, Remove
    /// and ContainsKey, so it sees each key before GetHashCode runs.
    /// </summary>
    private KeyValidatorDelegate myKeyValidator;
    private TStorage myStorage;
    private int mySlotCount;
    private int myCount;
    /// <summary>
    /// REMOVED markers still take up slots: they count toward the load check and are discarded only
    /// when Resize rebuilds the table or Clear zeroes it.
    /// </summary>
    private int myRemovedCount;
    /// <summary>
    /// Bumped by new-key insertion, Remove, Clear and Resize. Overwriting an existing key's value
    /// leaves it unchanged, so open enumerators keep running.
    /// </summary>
    private int myVersion;
    private MyKeyCollection myKeyCollection;
    private MyValueCollection myValueCollection;

    protected delegate void KeyValidatorDelegate(TKey key);

    protected abstract TStorage CreateStorage(int slotCount);

    /// <summary>
    /// FREE must stay 0, because the ClearStorage implementations reset slots to FREE by writing 0.
    /// </summary>
    protected enum SlotState
    {
      FREE = 0,
      OCCUPIED,
      REMOVED,
    }

    /// <summary>
    /// The key is meaningful only for OCCUPIED slots. The data is handed back unchanged to GetValue
    /// or SetValue for the same slot.
    /// </summary>
    protected abstract SlotState GetSlotState(
      TStorage storage, int index, out TKey key, out TData data);

    protected abstract TValue GetValue(TStorage storage, int index, TData data);
    protected abstract void SetValue(TStorage storage, int index, TValue value, TData currentData);
    protected abstract void SetKeyAndValue(TStorage storage, int index, TKey key, TValue value);
    protected abstract void RemoveValue(TStorage storage, int index);
    protected abstract void ClearStorage(TStorage storage);

    /// <summary>
    /// Storage is not allocated here. The subclass constructor must call InitStorage; until then
    /// myStorage holds default(TStorage).
    /// </summary>
    protected CompactMapBase(int intialSlotCount, double maxLoadFactor)
    {
      mySlotCount = PrimeFinder.NextPrime(intialSlotCount);
      myMaxLoadFactor = maxLoadFactor;
    }

    protected void InitStorage()
    {
      myStorage = CreateStorage(mySlotCount);
    }

    protected KeyValidatorDelegate KeyValidator
    {
      set { myKeyValidator = value; }
    }

    public double MaxLoadFactor
    {
      get { return myMaxLoadFactor; }
    }

    public int SlotCount
    {
      get { return mySlotCount; }
    }

    public int Count
    {
      get { return myCount; }
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
      if (myKeyValidator != null)
        myKeyValidator(key);

      TData data;
      int index = Index(key, out data);
      if (index >= 0)
      {
        value = GetValue(myStorage, index, data);
        return true;
      }
      else
      {
        value = default(TValue);
        return false;
      }
    }

    public TValue this[TKey key]
    {
      get
      {
        TValue value;
        if (!TryGetValue(key, out value))
          throw new KeyNotFoundException();
        return value;
      }
      // Adds a missing key or overwrites an existing one. Unlike Add, it does not throw for a key
      // that is already present.
      set { Insert(key, value, false); }
    }

    public void Add(TKey key, TValue value)
    {
      Insert(key, value, true);
    }

    /// <summary>
    /// InsertionIndex returns a free or reusable slot as a non-negative index, or an existing key's
    /// slot encoded as a negative number. Only the non-negative case changes the count and the
    /// version.
    /// </summary>
    private void Insert(TKey key, TValue value, bool addNew)
    {
      if (myKeyValidator != null)
        myKeyValidator(key);

      TData currentData;
      int insertIndex = InsertionIndex(key, out currentData);
      if (insertIndex < 0) // key already exists
      {
        if (addNew)
          throw new ArgumentException(string.Format("Key {0} already exists", key));

        SetValue(myStorage, -insertIndex - 1, value, currentData);
        return;
      }

      // Checked only for new keys, before anything is written. After Grow, insertIndex points into
      // discarded storage, so the insertion restarts through the indexer, which recomputes the
      // slot. The key is known to be absent, so addNew no longer matters.
      if (IsAlmostFull())
      {
        Grow();
        this[key] = value;
        return;
      }

      myVersion++;
      SetKeyAndValue(myStorage, insertIndex, key, value);
      myCount++;
    }

    public bool Remove(TKey key)
    {
      if (myKeyValidator != null)
        myKeyValidator(key);

      TData data;
      int index = Index(key, out data);
      if (index < 0) // key not found
        return false;

      myVersion++;
      RemoveValue(myStorage, index);
      myCount--;
      myRemovedCount++;
      return true;
    }

    public bool ContainsKey(TKey key)
    {
      if (myKeyValidator != null)
        myKeyValidator(key);

      TData data;
      int index = Index(key, out data);
      return index >= 0;
    }

    public void Clear()
    {
      ClearStorage(myStorage);
      myCount = 0;
      myRemovedCount = 0;
      myVersion++;
    }

    public ICollection<TKey> Keys
    {
      get
      {
        // no need for sync, since the whole thing is not thread-safe anyway
        if (myKeyCollection == null)
          myKeyCollection = new MyKeyCollection(this);
        return myKeyCollection;
      }
    }

    public ICollection<TValue> Values
    {
      get
      {
        // no need for sync, since the whole thing is not thread-safe anyway
        if (myValueCollection == null)
          myValueCollection = new MyValueCollection(this);
        return myValueCollection;
      }
    }

    /// <summary>
    /// Returns the slot holding key, or -1. It follows the same start slot and step as
    /// InsertionIndex, so entries written there are found here.
    /// </summary>
    private int Index(TKey key, out TData data)
    {
      int slotCount = mySlotCount;

      // A null reference key throws NullReferenceException here, unless the validator has already
      // thrown.
      int hash = key.GetHashCode();
      unchecked
      {
        // Casting to uint keeps the remainder non-negative: a hash of -1 becomes 4294967295 before
        // the modulus is taken.
        int index = (int)(((uint)hash) % slotCount); // computed on strictly non-negative numbers
        
        TKey currentKey;
        SlotState state = GetSlotState(myStorage, index, out currentKey, out data);

        if (state == SlotState.FREE)
          return -1; // not found

        if (state == SlotState.OCCUPIED && key.Equals(currentKey)) // found
          return index;

        int probeDistance = ProbeDistance(hash);
        // Probing skips REMOVED markers and non-matching keys; only a FREE slot proves the key is
        // absent. This is why the RemoveValue overrides in CompactMap and CompactSet mark slots
        // REMOVED instead of FREE.
        do
        {
          index -= probeDistance; // Java does += to add the negative probe distance to the positive index, but we explicitly subtract probeDistance here
          if (index < 0)
            index += slotCount; // wrap around the circular hash table

          state = GetSlotState(myStorage, index, out currentKey, out data);
        }
        while (state != SlotState.FREE && (state == SlotState.REMOVED || !key.Equals(currentKey)));

        if (state != SlotState.FREE)
          return index;
        else
          return -1; // not found
      }
    }

    // Search semantics: 
    // Not found -> Free position or index where to insert
    // Found -> -1 - pos

    // computes the insert and the find index at the same time to reduce computation 
    private int InsertionIndex(TKey key, out TData data)
    {
      // Walks the probe sequence until it meets a FREE slot, a REMOVED slot or the key. A REMOVED
      // slot becomes the insertion candidate, but the walk continues, because the key may still
      // sit further along the chain.
      int slotCount = mySlotCount;
      int hash = key.GetHashCode();

      unchecked
      {
        int index = (int)(((uint)hash) % slotCount); // computed on strictly non-negative numbers

        TKey currentKey;
        SlotState state = GetSlotState(myStorage, index, out currentKey, out data);

        if (state == SlotState.FREE)
          return index;

        // Example: a key found in slot 0 returns -1 and one in slot 5 returns -6. Insert decodes
        // this with -insertIndex - 1.
        if (state == SlotState.OCCUPIED && key.Equals(currentKey))
          return -index - 1;

        int probeDistance = ProbeDistance(hash);
        do
        {
          index -= probeDistance; // Java does += to add the negative probe distance to the positive index, but we explicitly subtract probeDistance here
          if (index < 0)
            index += slotCount; // wrap around the circular hash table

          state = GetSlotState(myStorage, index, out currentKey, out data);
        }
        while (state == SlotState.OCCUPIED && !key.Equals(currentKey));

        // The chain ended on a FREE slot before any REMOVED marker, so the key is absent and this
        // slot is the insertion point.
        if (state == SlotState.FREE)
          return index;

        if (state == SlotState.OCCUPIED)
          return -index - 1;

        // else here REMOVED
        int firstRemovedIndex = index;
        // This second walk starts after the first REMOVED marker and looks only for the key.
        // Further markers are skipped, and a FREE slot ends the walk.
        do
        {
          index -= probeDistance; // Java does += to add the negative probe distance to the positive index, but we explicitly subtract probeDistance here
          if (index < 0)
            index += slotCount; // wrap around the circular hash table

          state = GetSlotState(myStorage, index, out currentKey, out data);
        }
        while (state != SlotState.FREE && (state == SlotState.REMOVED || !key.Equals(currentKey)));

        // Reaching FREE means the key is absent, so the earlier marker is reused instead of the
        // FREE slot further down the chain.
        if (state != SlotState.OCCUPIED)
          return firstRemovedIndex;

        // else here OCCUPIED = key found
        return -index - 1;
      }
    }

    /// <summary>
    /// The step is between 1 and slotCount - 2, never zero. For example, with 11 slots and hash 20
    /// the step is 1 + 20 % 9 = 3, and probes from slot 9 go 6, 3, 0, 8.
    /// </summary>
    private int ProbeDistance(int hash)
    {
      unchecked
      {
        return (int) (1 + (uint)hash % (mySlotCount - 2)); // hash is taken as unsigned
      }
    }

    /// <summary>
    /// Sizes the table for twice the load-factor capacity of the live entries. With 7 entries and
    /// 0.7, the request is 7 / 0.7 * 2 + 1 = 21, passed through PrimeFinder.NextPrime.
    /// </summary>
    private void Grow()
    {
      Resize(PrimeFinder.NextPrime((int)(myCount / myMaxLoadFactor * 2 + 1)));
    }

    /// <summary>
    /// Targets 5% above the minimum size for the load factor: 70 entries at 0.7 request 70 / 0.7 *
    /// 1.05 + 1 = 106. A rebuild also discards all REMOVED markers.
    /// </summary>
    public void Compact()
    {
      int newSlotCount = PrimeFinder.NextPrime((int)(myCount / myMaxLoadFactor * 1.05 + 1)); // size just enough to hold all entries
      if ((double)mySlotCount / newSlotCount > 1.1) // resize only if saving over 10% of the structures size
        Resize(newSlotCount);
    }

    /// <summary>
    /// Rebuilds into fresh storage by re-inserting each OCCUPIED entry through the indexer, which
    /// rehashes it for the new slot count. The version bump comes first, which invalidates open
    /// enumerators.
    /// </summary>
    private void Resize(int newSlotCount)
    {
      myVersion++;

      Logger.Assert(newSlotCount >= myCount);

      int oldSlotCount = mySlotCount;
      TStorage oldStorage = myStorage;

      myStorage = CreateStorage(newSlotCount);
      mySlotCount = newSlotCount;
      myCount = 0;
      myRemovedCount = 0;

      for (int i = 0; i < oldSlotCount; i++)
      {
        TKey key;
        TData data;
        SlotState state = GetSlotState(oldStorage, i, out key, out data);
        if (state == SlotState.OCCUPIED)
        {
          TValue value = GetValue(oldStorage, i, data);
          this[key] = value;
        }
      }
    }

    /// <summary>
    /// Counts REMOVED markers plus the entry about to be added. With 11 slots and 0.7, six used
    /// slots give 7 / 11 = 0.64 and the insert goes ahead; seven give 8 / 11 = 0.73 and the table
    /// grows. This keeps FREE slots available, and the probe loops need one to stop on a miss.
    /// </summary>
    private bool IsAlmostFull()
    {
      double loadFactor = ((double) (myCount + myRemovedCount + 1)) / mySlotCount;
      return loadFactor > myMaxLoadFactor;
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
      return new MyPairEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
    {
      return Contains(item);
    }

    /// <summary>
    /// Matches only when the key exists and its stored value is equal by object.Equals, which also
    /// treats two nulls as equal.
    /// </summary>
    private bool Contains(KeyValuePair<TKey, TValue> item)
    {
      TValue value;
      return TryGetValue(item.Key, out value) && Equals(value, item.Value);
    }

    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
    {
      Add(item.Key, item.Value);
    }

    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
      CopyTo(this, array, arrayIndex);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
    {
      if (Contains(item))
      {
        Remove(item.Key);
        return true;
      }
      return false;
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Writes items in enumeration order starting at index, with no size check first. An array that
    /// is too short throws IndexOutOfRangeException partway through.
    /// </summary>
    static private void CopyTo<T>(ICollection<T> collection, T[] array, int index)
    {
      foreach (T item in collection)
        array[index++] = item;
    }

    /// <summary>
    /// Shared slot scanner for the pair, key and value enumerators. It captures the map's version,
    /// slot count and storage at creation and yields OCCUPIED slots in slot order.
    /// </summary>
    private abstract class MyEnumeratorBase<T>
      : IEnumerator<T>
    {
      protected readonly CompactMapBase<TKey, TValue, TStorage, TData> myMap;
      protected readonly int myMapVersion;
      private readonly int mySlotCount;
      protected readonly TStorage myStorage;
      protected int myCurrentIndex;
      protected TKey myCurrentKey;
      protected TData myCurrentData;

      public abstract T Current { get; }

      public MyEnumeratorBase(CompactMapBase<TKey, TValue, TStorage, TData> map)
      {
        myMap = map;
        myMapVersion = map.myVersion;
        mySlotCount = map.SlotCount;
        myStorage = map.myStorage;
        Reset();
      }

      /// <summary>
      /// Throws once any structural change has bumped the map's version. Otherwise it advances to
      /// the next OCCUPIED slot, caches its key and data, and returns false after the last slot.
      /// </summary>
      public bool MoveNext()
      {
        if (myMapVersion != myMap.myVersion)
          throw new InvalidOperationException("Concurrent modification");

        myCurrentIndex++;
        while (myCurrentIndex < mySlotCount)
        {
          TKey key;
          TData data;
          SlotState state = myMap.GetSlotState(myStorage, myCurrentIndex, out key, out data);
          if (state == SlotState.OCCUPIED)
          {
            myCurrentKey = key;
            myCurrentData = data;
            return true;
          }

          myCurrentIndex++;
        }

        return false;
      }

      public void Dispose() {}

      public void Reset()
      {
        myCurrentIndex = -1;
      }

      object IEnumerator.Current
      {
        get { return Current; }
      }
    }

    private class MyPairEnumerator
      : MyEnumeratorBase<KeyValuePair<TKey, TValue>>
    {
      public MyPairEnumerator(CompactMapBase<TKey, TValue, TStorage, TData> map)
        : base(map)
      {
      }

      public override KeyValuePair<TKey, TValue> Current
      {
        get
        {
          if (myMapVersion != myMap.myVersion)
            throw new InvalidOperationException("Concurrent modification");

          TValue value = myMap.GetValue(myStorage, myCurrentIndex, myCurrentData);
          return new KeyValuePair<TKey, TValue>(myCurrentKey, value);
        }
      }
    }

    private class MyKeyEnumerator
      : MyEnumeratorBase<TKey>
    {
      public MyKeyEnumerator(CompactMapBase<TKey, TValue, TStorage, TData> map)
        : base(map)
      {
      }

      public override TKey Current
      {
        get
        {
          if (myMapVersion != myMap.myVersion)
            throw new InvalidOperationException("Concurrent modification");

          // Returns the key cached by MoveNext; the pair and value enumerators instead read the
          // value from storage on each access.
          return myCurrentKey;
        }
      }
    }

    private class MyValueEnumerator
      : MyEnumeratorBase<TValue>
    {
      public MyValueEnumerator(CompactMapBase<TKey, TValue, TStorage, TData> map)
        : base(map)
      {
      }

      public override TValue Current
      {
        get
        {
          if (myMapVersion != myMap.myVersion)
            throw new InvalidOperationException("Concurrent modification");

          return myMap.GetValue(myStorage, myCurrentIndex, myCurrentData);
        }
      }
    }

    /// <summary>
    /// A read-only live view of the map's keys. Count and Contains go to the map, enumeration scans
    /// its slots, and every mutator throws NotSupportedException.
    /// </summary>
    private class MyKeyCollection : ICollection<TKey>
    {
      private readonly CompactMapBase<TKey, TValue, TStorage, TData> myMap;

      public MyKeyCollection(CompactMapBase<TKey, TValue, TStorage, TData> map)
      {
        myMap = map;
      }

      public void Add(TKey item)
      {
        throw new NotSupportedException();
      }

      public void Clear()
      {
        throw new NotSupportedException();
      }

      public bool Contains(TKey item)
      {
        return myMap.ContainsKey(item);
      }

      public void CopyTo(TKey[] array, int arrayIndex)
      {
        CompactMapBase<TKey, TValue, TStorage, TData>.CopyTo(this, array, arrayIndex);
      }

      public bool Remove(TKey item)
      {
        throw new NotSupportedException();
      }

      public int Count
      {
        get { return myMap.Count; }
      }

      public bool IsReadOnly
      {
        get { return true; }
      }

      public IEnumerator<TKey> GetEnumerator()
      {
        return new MyKeyEnumerator(myMap);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }

    private class MyValueCollection : ICollection<TValue>
    {
      private readonly CompactMapBase<TKey, TValue, TStorage, TData> myMap;

      public MyValueCollection(CompactMapBase<TKey, TValue, TStorage, TData> map)
      {
        myMap = map;
      }

      public void Add(TValue item)
      {
        throw new NotSupportedException();
      }

      public void Clear()
      {
        throw new NotSupportedException();
      }

      public bool Contains(TValue item)
      {
        foreach (TValue value in this)
          if (Equals(value, item))
            return true;
        return false;
      }

      public void CopyTo(TValue[] array, int arrayIndex)
      {
        CompactMapBase<TKey, TValue, TStorage, TData>.CopyTo(this, array, arrayIndex);
      }

      public bool Remove(TValue item)
      {
        throw new NotSupportedException();
      }

      public int Count
      {
        get { return myMap.Count; }
      }

      public bool IsReadOnly
      {
        get { return true; }
      }

      public IEnumerator<TValue> GetEnumerator()
      {
        return new MyValueEnumerator(myMap);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

    }

    /// <summary>
    /// Prints occupancy and probing figures for the current table. Probe counts replay the step
    /// sequence from each key's natural slot to the slot it occupies, ignoring slot states.
    /// </summary>
    public void DumpStatistics()
    {
      int occupiedSlots = 0;
      int removedSlots = 0;
      int freeSlots = 0;
      int keysAtNaturalIndex = 0;
      HashSet<int> keyIndices = new HashSet<int>();
      int collisions = 0;
      long totalProbes = 0;
      for (int i = 0; i < mySlotCount; i++)
      {
        TKey key;
        TData data;
        SlotState state = GetSlotState(myStorage, i, out key, out data);

        if (state == SlotState.OCCUPIED)
        {
          occupiedSlots++;

          int hash = key.GetHashCode();

          int keyIndex = (int)(((uint)hash) % mySlotCount);
          if (keyIndex == i)
            keysAtNaturalIndex++;
          else
          {
            int probeDistance = ProbeDistance(hash);
            int idx = keyIndex;
            int probes = 0;
            do
            {
              unchecked
              {
                idx -= probeDistance; // Java does += to add the negative probe distance to the positive index, but we explicitly subtract probeDistance here
              }

              if (idx < 0)
                idx += mySlotCount; // wrap around the circular hash table

              probes++;
            }
            while (i != idx);
            totalProbes += probes;
          }

          // A collision is an occupied key whose natural slot was already the natural slot of an
          // earlier key in the scan.
          if (keyIndices.Contains(keyIndex))
            collisions++;
          else
            keyIndices.Add(keyIndex);
        }
        else if (state == SlotState.REMOVED)
        {
          removedSlots++;
        }
        else
        {
          freeSlots++;
        }
      }

      // The average covers all occupied slots, including zero-probe keys at their natural slot. An
      // empty table gives 0.0 / 0, which is NaN.
      double averageProbes = ((double)totalProbes)/occupiedSlots;
      ConsoleHelper.Out.WriteLine("occupiedSlots = {0}", occupiedSlots);
      ConsoleHelper.Out.WriteLine("removedSlots = {0}", removedSlots);
      ConsoleHelper.Out.WriteLine("freeSlots = {0}", freeSlots);
      ConsoleHelper.Out.WriteLine("keysAtNaturalIndex = {0}", keysAtNaturalIndex);
      ConsoleHelper.Out.WriteLine("collisions = {0}", collisions);
      ConsoleHelper.Out.WriteLine("averageProbes = {0}", averageProbes);
    }
  }
}
