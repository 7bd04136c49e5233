/*
 * Keeps two dictionaries, left-to-right and right-to-left, in step so a pair can be looked up from
 * either side. SetMapping writes both directions and, when either key already belongs to another
 * pair, removes that pair first or reports it. The Remove methods delete both directions together,
 * and SetMapping ends with an assert that both sides hold the same number of keys. The untyped
 * class uses Hashtables by default, where a missing key reads as null; the generic class uses
 * Dictionary and offers Contains methods because its getters throw on missing keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  [Obsolete("Use BidirectionalMap<TLeft, TRight> instead")]
  public class BidirectionalMap
  {
    private IDictionary myLeftToRightMap;
    private IDictionary myRightToLeftMap;

    /// <summary>
    /// count sets the initial capacity of both Hashtables; the parameterless form uses 128.
    /// </summary>
    public BidirectionalMap(int count)
    {
      myLeftToRightMap = new Hashtable(count);
      myRightToLeftMap = new Hashtable(count);
    }

    public BidirectionalMap(): this(128) {}

    /// <summary>
    /// Stores the supplied dictionaries as they are, without copying, so they must already mirror
    /// each other.
    /// </summary>
    public BidirectionalMap(IDictionary leftToRightMap, IDictionary rightToLeftMap)
    {
      myLeftToRightMap = leftToRightMap;
      myRightToLeftMap = rightToLeftMap;
    }

    public ICollection LeftKeys
    {
      get { return myLeftToRightMap.Keys; }
    }

    public ICollection RightKeys
    {
      get { return myRightToLeftMap.Keys; }
    }

    public void ClearMap()
    {
      myLeftToRightMap.Clear();
      myRightToLeftMap.Clear();
    }

    public void SetMapping(object left, object right)
    {
      SetMapping(left, right, false);
    }

    /// <summary>
    /// putingLeft is the right value already mapped from left and putingRight the left value
    /// already mapped from right; with Hashtable storage null means unmapped.
    /// </summary>
    public void SetMapping(object left, object right, bool removeOldAssociations)
    {
      object putingLeft = myLeftToRightMap[left];
      object putingRight = myRightToLeftMap[right];

      // Setting a pair that is already present in both directions changes nothing.
      if (left.Equals(putingRight) && right.Equals(putingLeft))
        return;

      if (putingLeft != null || putingRight != null)
      {
        // Removes the conflicting pairs so no stale entry points at left or right: with A↔1 and
        // B↔2, setting (A, 2) removes A↔1 and B↔2 before writing A↔2.
        if (removeOldAssociations)
        {
          if (putingLeft != null)
            RemoveMapping(left, putingLeft);
          if (putingRight != null)
            RemoveMapping(putingRight, right);
        }
        else
        {
          // Without removal the conflict is logged along with the whole left-to-right map, and the
          // method then still writes the new pair.
          System.Text.StringBuilder msg = new System.Text.StringBuilder();
          // The first line names the left side if left was already mapped, otherwise the right
          // side.
          msg.Append(putingLeft != null ? "myLeftToRightMap.Contains(left)" : "myRightToLeftMap.Contains(right)");
          msg.Append("\r\n");
          msg.Append(string.Format("Adding pair: left={0}, right={1}", left, right));
          msg.Append("\r\n");
          msg.Append("Map:\r\n");
          foreach (object key in myLeftToRightMap.Keys)
          {
            object getRight = myLeftToRightMap[key];
            msg.Append(string.Format("left={0}, right={1}", key, getRight));
            msg.Append("\r\n");
          }
          Logger.LogError(msg.ToString());
        }
      }

      myLeftToRightMap[left] = right;
      myRightToLeftMap[right] = left;
      Logger.Assert(LeftKeys.Count == RightKeys.Count);
    }

    /// <summary>
    /// The asserts check that left and right really form a stored pair before both entries are
    /// deleted.
    /// </summary>
    public void RemoveMapping(object left, object right)
    {
      Logger.Assert(object.Equals(myLeftToRightMap[left], right));
      Logger.Assert(object.Equals(myRightToLeftMap[right], left));

      myLeftToRightMap.Remove(left);
      myRightToLeftMap.Remove(right);
    }

    /// <summary>
    /// A null lookup means left is unmapped, so nothing is removed.
    /// </summary>
    public void RemoveLeft(object left)
    {
      object right = myLeftToRightMap[left];
      if (right != null)
      {
        myLeftToRightMap.Remove(left);
        myRightToLeftMap.Remove(right);
      }
    }

    public void RemoveRight(object right)
    {
      object left = myRightToLeftMap[right];
      if (left != null)
      {
        myLeftToRightMap.Remove(left);
        myRightToLeftMap.Remove(right);
      }
    }

    public object GetRightByLeft(object left)
    {
      return myLeftToRightMap[left];
    }

    public object GetLeftByRight(object right)
    {
      return myRightToLeftMap[right];
    }
  }

  /// <summary>
  /// Typed version that tests presence with ContainsKey rather than a null check, so a stored null
  /// or default value still counts as mapped.
  /// </summary>
  public class BidirectionalMap<TLeft, TRight>
  {
    private readonly Dictionary<TLeft, TRight> myLeftToRightMap;
    private readonly Dictionary<TRight, TLeft> myRightToLeftMap;

    /// <summary>
    /// count presizes only the left-to-right dictionary; the parameterless form uses 4.
    /// </summary>
    public BidirectionalMap(int count)
    {
      myLeftToRightMap = new Dictionary<TLeft, TRight>(count);
      myRightToLeftMap = new Dictionary<TRight, TLeft>();
    }

    public BidirectionalMap() : this(4)
    {
    }

    public ICollection<TLeft> LeftKeys
    {
      get { return myLeftToRightMap.Keys; }
    }

    public ICollection<TRight> RightKeys
    {
      get { return myRightToLeftMap.Keys; }
    }

    public void ClearMap()
    {
      myLeftToRightMap.Clear();
      myRightToLeftMap.Clear();
    }

    /// <summary>
    /// Each side is checked in turn, and a conflicting old pair is asserted to be allowed by
    /// removeOldAssociations and then removed: after {A↔1, B↔2}, SetMapping(A, 2, true) removes A↔1
    /// and B↔2 and leaves only A↔2. If left already maps to right, neither check fires and the
    /// writes repeat the pair.
    /// </summary>
    public void SetMapping(TLeft left, TRight right, bool removeOldAssociations)
    {
      if (myLeftToRightMap.ContainsKey(left))
      {
        TRight putingRight = myLeftToRightMap[left];
        if (!Equals(right, putingRight))
        {
          Logger.Assert(removeOldAssociations);
          RemoveMapping(left, putingRight);
        }
      }
      if (myRightToLeftMap.ContainsKey(right))
      {
        TLeft putingLeft = myRightToLeftMap[right];
        if (!Equals(left, putingLeft))
        {
          Logger.Assert(removeOldAssociations);
          RemoveMapping(putingLeft, right);
        }
      }

      myLeftToRightMap[left] = right;
      myRightToLeftMap[right] = left;
      Logger.Assert(LeftKeys.Count == RightKeys.Count);
    }

    public void RemoveMapping(TLeft left, TRight right)
    {
      Logger.Assert(Equals(myLeftToRightMap[left], right));
      Logger.Assert(Equals(myRightToLeftMap[right], left));

      myLeftToRightMap.Remove(left);
      myRightToLeftMap.Remove(right);
    }

    public void RemoveLeft(TLeft left)
    {
      if (myLeftToRightMap.ContainsKey(left))
      {
        TRight right = myLeftToRightMap[left];
        myLeftToRightMap.Remove(left);
        myRightToLeftMap.Remove(right);
      }
    }

    public void RemoveRight(TRight right)
    {
      if (myRightToLeftMap.ContainsKey(right))
      {
        TLeft left = myRightToLeftMap[right];
        myLeftToRightMap.Remove(left);
        myRightToLeftMap.Remove(right);
      }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unmapped key; check with ContainsLeft first.
    /// </summary>
    public TRight GetRightByLeft(TLeft left)
    {
      return myLeftToRightMap[left];
    }

    public bool ContainsLeft(TLeft left)
    {
      return myLeftToRightMap.ContainsKey(left);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unmapped key; check with ContainsRight first.
    /// </summary>
    public TLeft GetLeftByRight(TRight right)
    {
      return myRightToLeftMap[right];
    }

    public bool ContainsRight(TRight right)
    {
      return myRightToLeftMap.ContainsKey(right);
    }
  }
}
