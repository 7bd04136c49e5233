namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Listener for IdBits changes.
  /// </summary>
  /// <param name="oldBits">Old number of bits for each id (in some thread-safe counter).</param>
  /// <param name="newBits">New number of bits for each id (in some thread-safe counter).</param>
  public delegate void BitsIncreasedHandler(int oldBits, int newBits);

  /// <summary>
  /// Class implements bidirectional map for identifier.
  /// </summary>
  /// <remarks>
  /// Items may not ever been removed from this collection, e.g. it's the source for monotonous identifiers collection.
  /// </remarks>
  /// <typeparam name="TItem">Items collection.</typeparam>
  public class IdsMap<TItem>
  {
    /// <summary>
    /// Last available identifier.
    /// </summary>
    private uint myLastId;

    /// <summary>
    /// Bits used for representing identifier.
    /// </summary>
    /// <remarks>
    /// Initially set from minimal ID.
    /// 1 is always added for 0.
    /// </remarks>
    private int myIdBits;

    /// <summary>
    /// Notify of <see cref="IdBits"/> value change.
    /// </summary>
    public event BitsIncreasedHandler OnIdBitsIncreased;

    /// <summary>
    /// Bidirectional map.
    /// </summary>
    private BidirectionalMap<TItem, uint> myIdsMap = new BidirectionalMap<TItem, uint>();

    /// <summary>
    /// Initializes a IdsMap.
    /// </summary>
    /// <param name="minId">Minimal id.</param>
    /// <param name="initialIdBits">Initial value for bits for representing identifiers.</param>
    public IdsMap(uint minId, int initialIdBits)
    {
      myLastId = minId;
      myIdBits = initialIdBits;
      // This raises the bit count until minId lies below 1 << bits, which also leaves room for id
      // 0. Example: minId 8 with 3 bits ends at 4 bits, since 8 is not below 8.
      while (minId >= 1 << myIdBits) // NOTE: this automagically adds 1 for 0 value
        myIdBits++;
    }

    /// <remarks>Atomic access.</remarks>
    public int IdBits
    {
      get
      {
        return myIdBits;
      }
    }

    /// <summary>
    /// get item for identifier.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <returns>Item.</returns>
    /// <remarks>may be called for unlocked items in previously known identifier
    /// there's no guarantee the same result will be returned for the same identifier
    /// in two different calls to this method. use with caution.</remarks>
    public TItem GetItemById(uint id)
    {
      return myIdsMap.GetLeftByRight(id);
    }

    /// <summary>
    /// Gets identifier for item.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="canBeNew">Allow to create new map entry.</param>
    /// <remarks>
    /// NOTE : if canBeNew == false, may return 0 as UnknownIdentifier.
    /// </remarks>
    public uint GetIdByItem(TItem item, bool canBeNew)
    {
      // A known item keeps its id. With canBeNew false no entry is ever added, and an unknown item
      // gets whatever the map lookup returns.
      if (!canBeNew || myIdsMap.ContainsLeft(item))
        return myIdsMap.GetRightByLeft(item);

      // Post-increment: the caller gets the old value and myLastId holds the next id to hand out.
      // Ids are therefore consecutive and, with no removal, never reused.
      uint id = myLastId++;
      myIdsMap.SetMapping(item, id, false);
     
      // This tests the next id, not the one just issued, so bits grow as soon as the following id
      // would not fit. Example: 3 bits, id 7 issued, myLastId 8 gives 4 bits. Listeners run after
      // the new mapping and bit count are stored.
      if (myLastId >= 1 << myIdBits)
      {
        myIdBits++;
        // The handler is copied to a local so a listener removed after the null check cannot cause
        // a call through null.
        BitsIncreasedHandler handler = OnIdBitsIncreased;
        if (handler != null)
          handler(myIdBits - 1, myIdBits);
      }

      return id;
    }

    /// <summary>
    /// Checks if item has already been persisted.
    /// </summary>
    public bool HasId(TItem item)
    {
      return myIdsMap.ContainsLeft(item);
    }
  }
}
