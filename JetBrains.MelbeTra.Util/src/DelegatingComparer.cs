/*
 * Orders values by mapping each through a transformation and comparing the results with a comparer
 * for the target type. That comparer is Comparer<TTarget>.Default unless one is supplied.
 * Instances come only from the static Create methods.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public class DelegatingComparer<TSource, TTarget> : IComparer<TSource>
  {
    public delegate TTarget Transformation(TSource source);

    private readonly IComparer<TTarget> mySourceComparer;
    private readonly Transformation myTransformation;

    private DelegatingComparer(IComparer<TTarget> sourceComparer, Transformation transformation)
    {
      mySourceComparer = sourceComparer;
      myTransformation = transformation;
    }

    public static DelegatingComparer<TSource, TTarget> Create(
      Transformation transformation, IComparer<TTarget> targetComparer)
    {
      return new DelegatingComparer<TSource, TTarget>(targetComparer, transformation);
    }
    
    public static DelegatingComparer<TSource, TTarget> Create(
      Transformation transformation)
    {
      return new DelegatingComparer<TSource, TTarget>(Comparer<TTarget>.Default, transformation);
    }

    public int Compare(TSource x, TSource y)
    {
      // The transformation runs on both arguments for every comparison. For example, with a
      // string-length transformation, "ab" and "xyz" compare as 2 and 3 and give a negative
      // result.
      return mySourceComparer.Compare(myTransformation(x), myTransformation(y));
    }
  }
}
