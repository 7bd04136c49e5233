/*
 * Orders objects of mixed types. Each object is mapped to the most derived type in TypeLinearOrder
 * that it is assignable to. Objects that map to the same type are compared by the callback
 * registered for that type with Compare<T>, and objects that map to different types are ordered by
 * the positions of those types in TypeLinearOrder. Nulls sort before everything else, and Unwrap
 * lets a subclass compare an inner object instead of the value passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public class MultiTypeComparer : IComparer<object>
  {
    private IList<Type> myTypeLinearOrder;

    private TypeHierarchyMap<IComparer> myComparers = new CachedTypeHierarchyMap<IComparer>();

    public MultiTypeComparer()
    {
      myTypeLinearOrder = new List<Type>();
    }

    public MultiTypeComparer(IList<Type> typeLinearOrder)
    {
      // Copies the list, so later changes to the caller's list do not affect the order; change it
      // through TypeLinearOrder instead.
      myTypeLinearOrder = new List<Type>(typeLinearOrder);
    }

    public IList<Type> TypeLinearOrder
    {
      get { return myTypeLinearOrder; }
    }

    public int Compare(object x, object y)
    {
      object objects = Unwrap(x);
      object o = Unwrap(y);

      if (objects == null && o == null)
        return 0;

      if (objects == null)
        return -1;
      if (o == null)
        return 1;

      Type type1 = objects.GetType();
      Type type2 = o.GetType();
      Type registeredType1 = GetRegisteredType(type1);
      Type registeredType2 = GetRegisteredType(type2);

      if (registeredType1 == null)
      {
        Logger.LogError("Type {0} is not registered for comparison", type1);
        return 0;
      }

      if (registeredType2 == null)
      {
        Logger.LogError("Type {0} is not registered for comparison", type2);
        return 0;
      }

      if (registeredType1 == registeredType2)
      {
        return myComparers[registeredType1].Compare(objects, o);
      }
      else
      {
        // x or y is more derived type than registered types => compare them according to the order they were registered 
        return Comparer<int>.Default.Compare(myTypeLinearOrder.IndexOf(registeredType1), myTypeLinearOrder.IndexOf(registeredType2));
      }
    }

    private Type GetRegisteredType(Type type)
    {
      Type best = null;
      foreach (Type t in myTypeLinearOrder)
      {
        if (t.IsAssignableFrom(type))
        {
          // Keeps the most derived match, so the result does not depend on list order. For
          // example, with [Shape, Circle] or [Circle, Shape], a Circle maps to Circle.
          if (best == null || best.IsAssignableFrom(t))
            best = t;
        }
      }

      // A type with no listed ancestor maps to itself. Its IndexOf is -1, so it sorts before any
      // listed type it is compared with.
      return best ?? type;
    }

    public void Compare<T>(Comparator<T> callback)
    {
      // Registers only the callback and leaves TypeLinearOrder unchanged, so the order between
      // types is set separately.
      myComparers.Add(typeof (T), new ComparerInvoker<T>(callback));
    }

    protected virtual object Unwrap(object wrapper)
    {
      return wrapper;
    }

    #region Nested type: ComparerInvoker

    private class ComparerInvoker<T> : IComparer
    {
      private readonly Comparator<T> myCallback;

      public ComparerInvoker(Comparator<T> callback)
      {
        myCallback = callback;
      }

      public int Compare(object x, object y)
      {
        // Both arguments are cast to T, so a value that is not a T throws InvalidCastException.
        return myCallback((T)x, (T)y);
      }
    }
    #endregion
  }
}
