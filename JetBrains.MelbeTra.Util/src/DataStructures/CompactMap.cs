/*
 * Supplies concrete slot storage to CompactMapBase for a map with real values. Each slot keeps a
 * state, a key and a value in a CompactMapStorage, and the base class's hashing and probing read
 * and write slots through these overrides. The per-slot data argument is unused here and is always
 * null.
 */
namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class CompactMap<TKey, TValue>
    : CompactMapBase<TKey, TValue, CompactMapStorage<TKey, TValue>, object>
  {
    public CompactMap()
      : this(DEFAULT_INITIAL_SLOT_COUNT, DEFAULT_MAX_LOAD_FACTOR)
    {
    }

    public CompactMap(int intialSlotCount, double maxLoadFactor)
      : base(intialSlotCount, maxLoadFactor)
    {
      // The base constructor only fixes the slot count. Storage exists only after this call, and
      // every map operation reads it.
      InitStorage();
    }

    protected override CompactMapStorage<TKey, TValue> CreateStorage(int slotCount)
    {
      return new CompactMapStorage<TKey, TValue>(slotCount);
    }

    protected override SlotState GetSlotState(
      CompactMapStorage<TKey, TValue> storage, int index, out TKey key, out object data)
    {
      SlotState state = (SlotState) storage.GetSlotState(index);
      // FREE and REMOVED slots report a default key, so callers only ever compare keys of occupied
      // slots.
      key = state == SlotState.OCCUPIED
              ? storage.Keys[index]
              : default(TKey);
      data = null;
      return state;
    }

    protected override TValue GetValue(
      CompactMapStorage<TKey, TValue> storage, int index, object data)
    {
      return storage.Values[index];
    }

    protected override void SetValue(
      CompactMapStorage<TKey, TValue> storage, int index, TValue value, object currentData)
    {
      storage.Values[index] = value;
    }

    protected override void SetKeyAndValue(
      CompactMapStorage<TKey, TValue> storage, int index, TKey key, TValue value)
    {
      storage.SetSlotState(index, (int) SlotState.OCCUPIED);
      storage.Keys[index] = key;
      storage.Values[index] = value;
    }

    protected override void RemoveValue(
      CompactMapStorage<TKey, TValue> storage, int index)
    {
      // The slot is marked REMOVED rather than FREE so that probe chains running through it still
      // reach keys stored further along. The key and value are reset so the slot holds no
      // references.
      storage.SetSlotState(index, (int) SlotState.REMOVED);
      storage.Keys[index] = default(TKey);
      storage.Values[index] = default(TValue);
    }

    protected override void ClearStorage(CompactMapStorage<TKey, TValue> storage)
    {
      // Writing 0 sets every slot to SlotState.FREE, which drops removed markers as well.
      for (int i = storage.SlotStates.Length, j = 0; j < i; j++)
        storage.SlotStates[j] = 0;
      for (int i = storage.Keys.Length, j = 0; j < i; j++)
        storage.Keys[j] = default(TKey);
      for (int i = storage.Values.Length, j = 0; j < i; j++)
        storage.Values[j] = default(TValue);
    }
  }
}
