using System;
using System.Collections;

namespace JetBrains.dotTrace.Utils
{
  public class CollectionHelper
  {
    public delegate void SampleUnitDelegate(object unit);

    private CollectionHelper()
    {
    }

    /// <summary>
    /// Calls the delegate (of one object argument) with each element in turn.
    /// </summary>
    public static void Iterate(ICollection collection, Delegate action)
    {
      foreach (object unit in collection)
        action.DynamicInvoke(new object[] {unit});
    }
  }
}
