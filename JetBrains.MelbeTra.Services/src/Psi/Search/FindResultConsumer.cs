/*
 * Collects reported occurrences into a set and returns them as an array, either all of them or
 * converted to a given element type.
 */
using System;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Search
{
  public class FindResultConsumer : IFindResultConsumer {
    private HashSet myOccurences = new HashSet();

    public virtual bool AddOccurrence(object item) {
      myOccurences.Add(item);
      // The return is always false here; overriding classes may return something else.
      return false;
    }

    public object[] GetResults() {
      return myOccurences.ToArray();
    }

    public object[] GetResults(System.Type type) {
      return (object[])myOccurences.ToArray(type);
    }
  }
}
