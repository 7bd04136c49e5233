/*
 * Keeps a set of objects that is created only on the first Add, so an unused wrapper allocates
 * nothing and every read treats the missing set as empty.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Being a struct, a copy taken before the first Add builds its own set when it adds, apart from
  /// the original's.
  /// </summary>
  public struct HashSetWrapper: IEnumerable
  {
    private HashSet myHashSet;

    public void Add(object o)
    {
      if (myHashSet == null)
        myHashSet = new HashSet();
      myHashSet.Add(o);
    }

    /// <summary>
    /// Returns null until Add has run once.
    /// </summary>
    public HashSet HashSet
    {
      get
      {
        return myHashSet;
      }
    }

    public bool Contains(object o)
    {
      return myHashSet != null && myHashSet.Contains(o);
    }

    public IEnumerator GetEnumerator()
    {
      if (myHashSet == null)
        return EmptyEnumerator.INSTANCE;
      return myHashSet.GetEnumerator();
    }

    public object ToArray(Type t)
    {
      if (myHashSet == null)
        return Array.CreateInstance(t, 0);
      return myHashSet.ToArray(t);
    }

    public bool IsEmpty
    {
      get { return myHashSet == null || myHashSet.IsEmpty; }
    }
  }
}
