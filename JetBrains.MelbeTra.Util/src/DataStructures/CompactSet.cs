/*
 * Implements a set of T as a CompactMapBase without values. The private NoValueMap stores only
 * keys and 2-bit slot states in a Storage struct, returns null for every value and ignores value
 * writes. The set's members forward to the map, and enumeration walks the map's key view, so the
 * map's version checks apply.
 */
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class CompactSet<T>
    : ICollection<T>
  {
    private readonly NoValueMap myMap;

    public CompactSet()
    {
      myMap = new NoValueMap();
    }

    public CompactSet(int intialSlotCount, double maxLoadFactor)
    {
      myMap = new NoValueMap(intialSlotCount, maxLoadFactor);
    }

    public void Add(T item)
    {
      // Goes through the indexer rather than Add, so adding an item that is already present does
      // nothing instead of throwing.
      myMap[item] = null;
    }

    public void Clear()
    {
      myMap.Clear();
    }

    public bool Contains(T item)
    {
      return myMap.ContainsKey(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      CopyTo(this, array, arrayIndex);
    }      

    static private void CopyTo<TItem>(ICollection<TItem> collection, TItem[] array, int index)
    {
      foreach (TItem item in collection)
        array[index++] = item;
    }

    public bool Remove(T item)
    {
      return myMap.Remove(item);
    }

    public int Count
    {
      get { return myMap.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
      return myMap.Keys.GetEnumerator();
    }

    public IEnumerator GetEnumerator()
    {
      return ((IEnumerable<T>) this).GetEnumerator();
    }

    /// <summary>
    /// Packs each slot's SlotState into two bits, sixteen slots per int. Because the fields are
    /// arrays, copies of this struct share them, so writes through any copy reach the map.
    /// </summary>
    private struct Storage
    {
      public readonly T[] Keys;
      public readonly int[] SlotStates;

      public Storage(int length)
      {
        Keys = new T[length];
        // Rounds 2 bits per slot up to whole ints. For example, 1039 slots need 2078 bits, and
        // (2077 / 32) + 1 = 65 ints hold 1040 slots.
        SlotStates = new int[((length*2 - 1)/32) + 1];
      }

      public int GetSlotState(int index)
      {
        int stateSlot = index/16;
        int elementNumberInSlot = (index%16) * 2;
        int currentStateSlot = SlotStates[stateSlot];
        // Slot 17 lives in int 1 at bits 2 and 3. The & 0x3 also strips sign-extended bits when
        // slots 15, 31 and so on use the top two bits.
        return (currentStateSlot >> elementNumberInSlot) & 0x3;
      }

      public void SetSlotState(int index, int state)
      {
        int stateSlot = index/16;
        int elementNumberInSlot = (index%16)*2;
        int stateMask = 0x3 << elementNumberInSlot;
        int currentStateSlot = SlotStates[stateSlot];
        currentStateSlot &= ~stateMask;
        currentStateSlot |= state << elementNumberInSlot;
        SlotStates[stateSlot] = currentStateSlot;
      }
    }

    private class NoValueMap
      : CompactMapBase<T, object, Storage, object>
    {
      public NoValueMap()
        : this(DEFAULT_INITIAL_SLOT_COUNT, DEFAULT_MAX_LOAD_FACTOR)
      {
      }

      public NoValueMap(int intialSlotCount, double maxLoadFactor)
        : base(intialSlotCount, maxLoadFactor)
      {
        InitStorage();
      }

      protected override Storage CreateStorage(int slotCount)
      {
        return new Storage(slotCount);
      }

      protected override SlotState GetSlotState(
        Storage storage, int index, out T key, out object data)
      {
        SlotState state = (SlotState) storage.GetSlotState(index);
        key = state == SlotState.OCCUPIED
                ? storage.Keys[index]
                : default(T);
        data = null;
        return state;
      }

      /// <summary>
      /// No values are stored: reads return null and SetValue does nothing.
      /// </summary>
      protected override object GetValue(Storage storage, int index, object data)
      {
        return null;
      }

      protected override void SetValue(
        Storage storage, int index, object value, object currentData)
      {
      }

      protected override void SetKeyAndValue(
        Storage storage, int index, T key, object value)
      {
        storage.SetSlotState(index, (int) SlotState.OCCUPIED);
        storage.Keys[index] = key;
      }

      protected override void RemoveValue(
        Storage storage, int index)
      {
        storage.SetSlotState(index, (int) SlotState.REMOVED);
        storage.Keys[index] = default(T);
      }

      protected override void ClearStorage(Storage storage)
      {
        for (int i = storage.SlotStates.Length, j = 0; j < i; j++)
          storage.SlotStates[j] = 0;
        for (int i = storage.Keys.Length, j = 0; j < i; j++)
          storage.Keys[j] = default(T);
      }
    }
  }
}
