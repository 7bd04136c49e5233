using System.Collections;

namespace JetBrains.DataStructures
{
  /// <summary>
  /// A table from int keys to objects. Reading a key that holds nothing gives null.
  /// </summary>
  public class IntHashTable
  {
    private readonly Hashtable myTable;

    public IntHashTable() : this(16)
    {
    }

    public IntHashTable(int capacity)
    {
      myTable = new Hashtable(capacity);
    }

    public object this[int key]
    {
      get { return myTable[key]; }
      set { myTable[key] = value; }
    }

    public bool ContainsKey(int key)
    {
      return myTable.ContainsKey(key);
    }

    public void Add(int key, object value)
    {
      myTable.Add(key, value);
    }

    public void Clear()
    {
      myTable.Clear();
    }
  }
}
