/*
 * Collections that create their backing list only on the first Add or Insert, so an empty instance
 * holds just a null field and still reports Count 0, IndexOf -1, Contains false and an empty
 * ToArray. The untyped struct keeps objects in an ArrayList and the generic one keeps T in a
 * List<T>. Each exposes a struct enumerator that foreach picks up by pattern. Because both are
 * structs, a copy made while empty does not see items later added through the original, while
 * copies made after the first add share one list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace JetBrains.MelbeTra.Util
{
  public struct ArrayListWrapper
  {
    /// <summary>
    /// Null until the first Add or Insert and set back to null by Clear; null stands for the empty
    /// collection.
    /// </summary>
    ArrayList myArrayList;

    public int Add(object o)
    {
      if (myArrayList == null)
      {
        myArrayList = new ArrayList();
      }

      return myArrayList.Add(o);
    }

    public void AddNonNull(object o)
    {
      if (o != null)
      {
        Add(o);
      }
    }

    /// <summary>
    /// Reading needs an existing list and an index below Count, since a null list is dereferenced
    /// directly; assigning always throws InvalidOperationException.
    /// </summary>
    public object this[int i]
    {
      get
      {
        return myArrayList[i];
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// The enumerator captures the current list reference; for an empty wrapper it holds null and
    /// MoveNext returns false at once.
    /// </summary>
    public MyEnumerator GetEnumerator()
    {
      return new MyEnumerator(myArrayList);
    }

    /// <summary>
    /// Exposes the live backing list, or null when nothing has been added.
    /// </summary>
    public ArrayList ArrayList
    {
      get { return myArrayList; }
    }

    public int Count
    {
      get
      {
        if (myArrayList != null)
        {
          return myArrayList.Count;
        }
        return 0;
      }
    }

    /// <summary>
    /// With no list it still returns a zero-length array of the requested element type;
    /// ArrayList.ToArray throws InvalidCastException if an element does not fit that type.
    /// </summary>
    public Array ToArray(Type type)
    {
      if (myArrayList == null)
      {
        return Array.CreateInstance(type, 0);
      }
      else
      {
        return myArrayList.ToArray(type);
      }
    }

    /// <summary>
    /// The caller must size the array for from + Count slots; for Count 3 and from 2 it writes
    /// array[2], array[3] and array[4].
    /// </summary>
    public void AppendTo(object[] array, int from)
    {
      if (myArrayList == null)
      {
        return;
      }

      for (int i = 0; i < myArrayList.Count; i++)
      {
        array[from + i] = myArrayList[i];
      }
    }

    /// <summary>
    /// Each element is followed by a space, so items 1 and 2 give "[1 2 ]"; a missing or empty list
    /// gives "[]".
    /// </summary>
    public override string ToString()
    {
      if (myArrayList != null)
      {
        StringBuilder str = new StringBuilder();
        str.Append("[");
        foreach(object o in myArrayList)
        {
          str.Append(o.ToString());
          str.Append(" ");
        }
        str.Append("]");
        return str.ToString();
      }
      return "[]";
    }

    public bool Contains(object value)
    {
      return myArrayList != null && myArrayList.Contains(value);
    }

    /// <summary>
    /// Drops the list reference instead of emptying it, so another copy of this struct that shares
    /// the list keeps its items.
    /// </summary>
    public void Clear()
    {
      myArrayList = null;
    }

    public int IndexOf(object value)
    {
      if (myArrayList != null)
      {
        return myArrayList.IndexOf(value);
      }
      return -1;
    }

    public void Insert(int index, object value)
    {
      if (myArrayList == null)
      {
        myArrayList = new ArrayList();
      }
      myArrayList.Insert(index, value);
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool IsFixedSize
    {
      get { return false; }
    }

    public void CopyTo(Array array, int index)
    {
      if (myArrayList != null)
      {
        myArrayList.CopyTo(array, index);
      }
    }

    public object SyncRoot
    {
      get { return this; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Boxes each element into the untyped list by index, in list order.
    /// </summary>
    public void AddAll<T>(IList<T> list)
    {
      for (int i = 0; i < list.Count; i++)
      {
        Add(list[i]);
      }
    }

    /// <summary>
    /// Walks the captured list by position with no version check, so items added during a loop are
    /// also visited.
    /// </summary>
    public struct MyEnumerator
    {
      private readonly ArrayList myList;
      private int myIndex;

      public MyEnumerator(ArrayList list)
      {
        myList = list;
        myIndex = -1;
      }

      public bool MoveNext()
      {
        if (myList == null)
        {
          return false;
        }
        myIndex++;
        return myIndex < myList.Count;
      }

      public object Current
      {
        get { return myList[myIndex]; }
      }
    }
  }

  /// <summary>
  /// Same lazy scheme over List&lt;T&gt;, storing T without boxing.
  /// </summary>
  public struct ArrayListWrapper<T>
  {
    List<T> myList;

    /// <summary>
    /// Returns the live list itself, or EmptyArray&lt;T&gt;.Instance when nothing has been added,
    /// so it never returns null.
    /// </summary>
    public IList<T> ToList
    {
      get
      {
        if (myList != null)
        {
          return myList;
        }
        return EmptyArray<T>.Instance;
      }
    }
    
    public void Add(T o)
    {
      if (myList == null)
      {
        myList = new List<T>();
      }

      myList.Add(o);
    }

    /// <summary>
    /// For a value type T the null check is always true, so every value is added.
    /// </summary>
    public void AddNonNull(T o)
    {
      if (o != null)
      {
        Add(o);
      }
    }

    public T this[int i]
    {
      get
      {
        return myList[i];
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    public MyEnumerator GetEnumerator()
    {
      return new MyEnumerator(myList);
    }

    public List<T> List
    {
      get { return myList; }
    }

    public int Count
    {
      get
      {
        if (myList != null)
        {
          return myList.Count;
        }
        return 0;
      }
    }

    /// <summary>
    /// Returns a new array copied from the list, or EmptyArray&lt;T&gt;.Instance when nothing has
    /// been added.
    /// </summary>
    public T[] ToArray()
    {
      if (myList != null)
      {
        return myList.ToArray();
      }

      return EmptyArray<T>.Instance;
    }

    /// <summary>
    /// Boxes value-type items into the object array; the same sizing rule as the untyped AppendTo
    /// applies.
    /// </summary>
    public void AppendTo(object[] array, int from)
    {
      if (myList == null)
      {
        return;
      }

      for (int i = 0; i < myList.Count; i++)
      {
        array[from + i] = myList[i];
      }
    }

    public override string ToString()
    {
      if (myList != null)
      {
        StringBuilder str = new StringBuilder();
        str.Append("[");
        foreach(object o in myList)
        {
          str.Append(o.ToString());
          str.Append(" ");
        }
        str.Append("]");
        return str.ToString();
      }
      return "[]";
    }

    public bool Contains(T value)
    {
      return myList != null && myList.Contains(value);
    }

    public void Clear()
    {
      myList = null;
    }

    public int IndexOf(T value)
    {
      if (myList != null)
      {
        return myList.IndexOf(value);
      }
      return -1;
    }

    public void Insert(int index, T value)
    {
      if (myList == null)
      {
        myList = new List<T>();
      }
      myList.Insert(index, value);
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool IsFixedSize
    {
      get { return false; }
    }

    public void CopyTo(T[] array, int index)
    {
      if (myList != null)
      {
        myList.CopyTo(array, index);
      }
    }
    
    public object SyncRoot
    {
      get { return this; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Adds in the collection's enumeration order; the first Add creates the list.
    /// </summary>
    public void AddAll(ICollection<T> array)
    {
      foreach(T item in array)
      {
        Add(item);
      }
    }
    
    public struct MyEnumerator
    {
      private readonly List<T> myList;
      private int myIndex;

      public MyEnumerator(List<T> list)
      {
        myList = list;
        myIndex = -1;
      }

      public bool MoveNext()
      {
        if (myList == null)
        {
          return false;
        }
        myIndex++;
        return myIndex < myList.Count;
      }

      public  T Current
      {
        get { return myList[myIndex]; }
      }
    }
  }
}
