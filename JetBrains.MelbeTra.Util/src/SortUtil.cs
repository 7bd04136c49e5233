using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public static class SortUtil
  {
    /// <summary>
    /// Returns a new sorted list and leaves the input as is.
    /// </summary>
    public static ArrayList SortFilePaths(ICollection filePaths)
    {
      ArrayList list = new ArrayList(filePaths);
      list.Sort(new FileSystemPathComparer());
      return list;
    }
    public sealed class FileSystemPathComparer : IComparer
    {
      /// <summary>
      /// Only Name is compared, ignoring case, so paths with equal names compare equal and keep no
      /// set order. Every element must be a FileSystemPath.
      /// </summary>
      public int Compare(object x, object y)
      {
        string xName = ((FileSystemPath) x).Name;
        string yName = ((FileSystemPath) y).Name;
        return StringComparer.InvariantCultureIgnoreCase.Compare(xName, yName);
      }
    }
    /// <summary>
    /// The untyped form: a new sorted list, in the same order as the typed one.
    /// </summary>
    public static ArrayList SortStrings(ICollection strings)
    {
      ArrayList result = new ArrayList(strings);
      result.Sort(StringComparer.InvariantCulture);
      return result;
    }

    /// <summary>
    /// An array is both an ICollection and an ICollection&lt;string&gt;; it takes the untyped form.
    /// </summary>
    public static ArrayList SortStrings(string[] strings)
    {
      return SortStrings((ICollection) strings);
    }

    public static ICollection<string> SortStrings(ICollection<string> strings)
    {
      List<string> result = new List<string>(strings);
      // Case-sensitive invariant-culture order.
      result.Sort(StringComparer.InvariantCulture);
      return result;
    }
  }
}
