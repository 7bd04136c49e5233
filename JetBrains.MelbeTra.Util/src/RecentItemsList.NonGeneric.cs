/*
 * Most-recent-first list with an optional size cap and validity filter. Add moves an item to the
 * front, drops any earlier equal copy, then trims from the end. Invalid items are removed only
 * when Items or RecentItem is read, so Count may still include them.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  public class RecentItemsList
  {
    public delegate bool IsValidDelegate(object item);
    public const int UNLIMITED = int.MaxValue;
    
    public RecentItemsList(int maxCount, IsValidDelegate itemValidator)
    {
      myMaxCount = maxCount;
      myItemValidator = itemValidator;
    }

    public RecentItemsList () : this(UNLIMITED, new IsValidDelegate(VALID)) 
		{
		}

    public RecentItemsList (int maxCount) : this(maxCount, new IsValidDelegate(VALID)) 
		{
		}
    
    public static bool VALID(object item) { return true; }
    
    private ArrayList myItems = new ArrayList();
    int myMaxCount;
    IsValidDelegate myItemValidator;

    public int MaxCount 
		{
			get 
			{
				return myMaxCount;
			}
			set 
			{
				myMaxCount = value;
				RemoveExceedingItems();
			}
		}
    
		public int Count 
		{
			get 
			{
				return myItems.Count;
			}
		}
    
    /// <summary>
    /// Returns the internal list itself, so changes made through it bypass the cap.
    /// </summary>
    public ArrayList Items 
		{
			get 
			{
				RemoveInvalidItems();
				return myItems;
			}
		}

    /// <summary>
    /// Example with MaxCount 3 and [c, b, a]: Add(b) gives [b, c, a], and Add(d) gives [d, b, c,
    /// a], trimmed to [d, b, c].
    /// </summary>
    public void Add(object item) 
		{
			int i = myItems.IndexOf(item);
			if ( i != -1 )
				myItems.RemoveAt ( i );
			if ( Count == 0 ) 
				myItems.Add(item);
			else 
				myItems.Insert(0, item);
			RemoveExceedingItems();
		}

    public void Remove(object item) 
		{
			if ( item != null && myItems.Contains(item) )
				myItems.Remove(item);
		}
		public object RecentItem 
		{
			get 
			{
				RemoveInvalidItems();
				return Count == 0 ? null : myItems[0];
			}
		}

    private void RemoveExceedingItems()
    {
      while (Count > MaxCount)
				myItems.RemoveAt(Count-1);		
    }
    
    private void RemoveInvalidItems()
    {
      for (int i = Count - 1; i >= 0; i--)
      {
        if (!myItemValidator(myItems[i]))
        {
          myItems.RemoveAt(i);
        }
      }
    }
  }
}
