/*
 * Keeps items most recent first: Add moves an item to the front, whether it was already present or
 * is new, and trims the tail down to MaxCount. The validator delegate is applied lazily, pruning
 * only when Items or RecentItem is read, so Count can still include items the validator would
 * reject.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public class RecentItemsList<T> where T : class
  {
    public const int UNLIMITED = int.MaxValue;
    
    private int myMaxCount;
    private List<T> myItems = new List<T>();
    
    private IsValidDelegate myItemValidator;
    public delegate bool IsValidDelegate(T item);

    /// <summary>
    /// Default validator that accepts every item, used by the constructors that take no validator.
    /// </summary>
    public static bool VALID(T item)
    {
      return true;
    }
    public int MaxCount
    {
      get { return myMaxCount;}
      set
      {
        myMaxCount = value;
        // Lowering the limit trims the oldest items at once; going from 5 items to MaxCount 2
        // keeps the two at the front.
        RemoveExceedingItems();
      }
    }

    public int Count
    {
      get { return myItems.Count;}
    }

    public IList<T> Items
    {
      get
      {
        RemoveInvalidItems();
        // Returns the live list after pruning, not a copy.
        return myItems;
      }
    }

    public RecentItemsList(int maxCount, IsValidDelegate itemValidator)
    {
      myMaxCount = maxCount;
      myItemValidator = itemValidator;
    }

    public RecentItemsList() : this(UNLIMITED, new IsValidDelegate(VALID))
    {
    }

    public RecentItemsList(int maxCount) : this (maxCount, new IsValidDelegate(VALID))
    {
    }

    public void Add(T item)
    {
      // Existing items are found with IndexOf, so an equal item is moved rather than duplicated.
      // With MaxCount 3 and [C, B, A], Add(B) gives [B, C, A]; Add(D) gives [D, B, C, A], which is
      // trimmed to [D, B, C].
      int index = myItems.IndexOf(item);
      if (index != -1)
      {
        myItems.RemoveAt(index);
      }
      if (Count == 0)
      {
        myItems.Add(item);
      } else
      {
        myItems.Insert(0, item);
      }
      RemoveExceedingItems();
    }

    public void Remove(T item)
    {
      if (item != null)
      {
        if (myItems.Contains(item))
        {
          myItems.Remove(item);
        }
      }
    }

    public T RecentItem
    {
      get
      {
        RemoveInvalidItems();
        if(Count != 0)
        {
          return myItems[0];
        }
        else
        {
          return null;
        }
      }
    }
    
    private void RemoveExceedingItems()
    {
      while (Count > MaxCount)
      {
        myItems.RemoveAt(Count - 1);
      }
    }

    private void RemoveInvalidItems()
    {
      for(int i = Count - 1; i >= 0; i--)
      {
        if (!myItemValidator(myItems[i]))
        {
          myItems.RemoveAt(i);
        }
      }
    }

    public void Clear()
    {
      myItems.Clear();
    }
  }
}
