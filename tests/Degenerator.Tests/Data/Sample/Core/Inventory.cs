/*
 * Keeps counts in the order they were added, with a name index holding each name's latest
 * position.
 */
using System;
using System.Collections.Generic;

namespace Sample.Core
{
  public partial class Inventory
  {
    private List<int> myCounts = new List<int>();
    private Dictionary<string, int> myIndex = new Dictionary<string, int>();

    public void Add(string name, int count)
    {
      // A repeated name points at its new count, while the old count stays in the list and in
      // Total.
      myIndex[name] = myCounts.Count;
      myCounts.Add(count);
    }

    public int CountOf(string name)
    {
      int index = myIndex[name];
      return myCounts[index];
    }
  }
}
