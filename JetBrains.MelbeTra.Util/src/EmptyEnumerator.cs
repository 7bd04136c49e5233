/*
 * Stateless enumerator over nothing: MoveNext always returns false and Current always throws, so
 * INSTANCE can be shared.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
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
}
