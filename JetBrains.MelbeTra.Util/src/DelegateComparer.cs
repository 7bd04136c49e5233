/*
 * Adapts a two-argument comparison delegate to IComparer; each Compare call forwards both
 * arguments and returns the delegate's result unchanged.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Util {
  public class DelegateComparer: IComparer {
    public delegate int Comparison(object left, object right);

    private readonly Comparison myComparison;
    public DelegateComparer(Comparison comparison) {myComparison = comparison;}

    public int Compare(object x, object y) {
      return myComparison(x, y);
    }
  }
}
