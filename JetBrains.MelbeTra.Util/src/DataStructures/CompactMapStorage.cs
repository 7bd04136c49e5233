/*
 * Holds a fixed-size map as parallel key and value arrays, plus a two-bit state for each slot,
 * with sixteen slots packed into each int of SlotStates.
 */
namespace JetBrains.MelbeTra.Util.DataStructures;

/// <summary>
/// Use this struct for storing a map in fields
/// </summary>
public struct CompactMapStorage<TKey,TValue> {
  public readonly TKey[] Keys;
  public readonly TValue[] Values;
  public readonly int[] SlotStates;

  public CompactMapStorage(int length) {
    Keys = new TKey[length];
    Values = new TValue[length];
    // This allows two bits per slot, rounded up to whole ints, so a length of 17 gives 2 ints.
    SlotStates = new int[(length * 2 - 1) / 32 + 1];
  }

  public int GetSlotState(int index) {
    int slotStateArrayItemIndex = index / 16;
    int offsetInSlotStateArrayItem = (index % 16) * 2;
    int slotStateArrayItem = SlotStates[slotStateArrayItemIndex];
    // For index 17, this reads item 1, bits 2 and 3.
    return (slotStateArrayItem >> offsetInSlotStateArrayItem) & 0x3;
  }

  public void SetSlotState(int index, int state) {
    int slotStateArrayItemIndex = index / 16;
    int offsetInSlotStateArrayItem = (index % 16) * 2;
    int clearMask = 0x3 << offsetInSlotStateArrayItem;
    int slotStateArrayItem = SlotStates[slotStateArrayItemIndex];
    // Clearing first lets the new state lower bits as well as raise them.
    slotStateArrayItem &= ~clearMask;
    slotStateArrayItem |= state << offsetInSlotStateArrayItem;
    SlotStates[slotStateArrayItemIndex] = slotStateArrayItem;
  }
}
