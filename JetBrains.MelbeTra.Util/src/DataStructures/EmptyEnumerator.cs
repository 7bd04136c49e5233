/*
 * Enumerators over no elements, in non-generic and generic form. MoveNext always returns false,
 * Current always throws InvalidOperationException, and Reset and Dispose do nothing. Having no
 * state, each one can be shared through its static INSTANCE.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class EmptyEnumerator : IEnumerator
  {
    public static readonly EmptyEnumerator INSTANCE = new EmptyEnumerator();

    public object Current
    {
      get { throw new InvalidOperationException(); }
    }

    public bool MoveNext()
    {
      return false;
    }

    public void Reset()
    {
    }
  }

  public class EmptyEnumerator<T> : IEnumerator<T>
  {
    public static readonly EmptyEnumerator<T> INSTANCE = new EmptyEnumerator<T>();

    public T Current
    {
      get { throw new InvalidOperationException(); }
    }

    object IEnumerator.Current
    {
      get { throw new InvalidOperationException(); }
    }

    /// <summary>
    /// Returning false on the first call is what makes a foreach over this enumerator run zero
    /// times.
    /// </summary>
    public bool MoveNext()
    {
      return false;
    }

    public void Reset()
    {
    }

    public void Dispose()
    {
    }
  }
}
