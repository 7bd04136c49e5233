/*
 * Wraps a sequence so that starting to enumerate it does not fail: a null source, or one whose
 * GetEnumerator throws, yields an empty enumeration and the exception is logged; errors raised
 * later while moving through items are not caught.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  public class SafeEnumerable : IEnumerable
  {
    private static readonly object[] EMPTY_ARRAY = new object[] {};

    private IEnumerable myUnsafeEnumerable;

    public SafeEnumerable(IEnumerable unsafeEnumerable)
    {
      myUnsafeEnumerable = unsafeEnumerable;
    }

    public IEnumerator GetEnumerator()
    {
      if (myUnsafeEnumerable == null)
        return EMPTY_ARRAY.GetEnumerator();
      try
      {
        return myUnsafeEnumerable.GetEnumerator();
      }
      catch(Exception e)
      {
        Logger.LogExceptionSilently(e);
        return EMPTY_ARRAY.GetEnumerator();
      }
    }
  }
}
