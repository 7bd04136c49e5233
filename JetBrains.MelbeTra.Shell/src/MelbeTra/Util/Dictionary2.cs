namespace JetBrains.MelbeTra.Util.DataStructures
{
  using System.Collections.Generic;

  /// <summary>
  /// A dictionary whose indexer gives the default value for a missing key instead of throwing.
  /// </summary>
  public class Dictionary2<TKey, TValue> : Dictionary<TKey, TValue>
  {
    public new TValue this[TKey key]
    {
      get
      {
        TValue value;
        TryGetValue(key, out value);
        return value;
      }
      set { base[key] = value; }
    }
  }
}
