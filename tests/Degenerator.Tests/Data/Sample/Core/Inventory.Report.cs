/*
 * Sums an inventory's counts and orders inventories by that total. A smaller total sorts first.
 */
using System;
using System.Collections.Generic;

namespace Sample.Core
{
  public partial class Inventory : IComparable
  {
    public int Total()
    {
      int total = 0;
      foreach (int count in myCounts)
        total += count;
      return total;
    }

    public List<int> Counts()
    {
      return myCounts;
    }

    public int CompareTo(object other)
    {
      // Negative when this total is smaller. Other must be an Inventory, or the cast throws.
      return Total() - ((Inventory) other).Total();
    }
  }
}
