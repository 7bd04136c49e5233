/*
 * Wraps an enumerator so that each item is passed through a converter, and exposes such a wrapper
 * as an IEnumerable.
 */
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class ConvertedEnumerator<T1, T2> : IEnumerator<T2>
  {
    private readonly IEnumerator<T1> myOriginal;
    private readonly System.Converter<T1, T2> myConverter;

    public ConvertedEnumerator(IEnumerator<T1> original, System.Converter<T1, T2> converter)
    {
      myOriginal = original;
      myConverter = converter;
    }

    public void Dispose()
    {
      myOriginal.Dispose();
    }

    public bool MoveNext()
    {
      return myOriginal.MoveNext();
    }

    public void Reset()
    {
      myOriginal.Reset();
    }

    public T2 Current
    {
      // The converter runs on every read of Current, not once per MoveNext.
      get { return myConverter(myOriginal.Current); }
    }

    object IEnumerator.Current
    {
      get { return Current; }
    }
  }

  public class ConvertedEnumerable<T1, T2> : IEnumerable<T2>
  {
    private readonly IEnumerator<T1> myOriginal;
    private readonly System.Converter<T1, T2> myConverter;

    public ConvertedEnumerable(IEnumerator<T1> original, System.Converter<T1, T2> converter)
    {
      myOriginal = original;
      myConverter = converter;
    }

    public ConvertedEnumerable(IEnumerable<T1> original, System.Converter<T1, T2> converter)
    {
      // The source's enumerator is obtained here, at construction, not when enumeration starts.
      myOriginal = original.GetEnumerator();
      myConverter = converter;
    }

    public IEnumerator<T2> GetEnumerator()
    {
      // Every call wraps the same stored enumerator, so enumerators from one instance share a
      // single position, and disposing one disposes it for all.
      return new ConvertedEnumerator<T1, T2>(myOriginal, myConverter);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
