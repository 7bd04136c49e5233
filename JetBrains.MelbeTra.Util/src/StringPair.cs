/*
 * An immutable pair of strings with value equality on both parts, plus a comparer that orders
 * pairs by the first string and then the second.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util {
  [Serializable]
  public class StringPair {

    private readonly string myFirstString;
    private readonly string mySecondString;

    public StringPair(string fst, string snd) {
      myFirstString = fst;
      mySecondString = snd;
    }

    public string First {
      get { return myFirstString; }
    }

    public string Second {
      get { return mySecondString; }
    }
    
    public override int GetHashCode() {
      // Weighting the second hash by 29 keeps swapped pairs such as ("a","b") and ("b","a") apart
      // unless both strings hash alike.
      return myFirstString.GetHashCode() + 29 * mySecondString.GetHashCode();
    }
    
    public override bool Equals(object other) {
      StringPair otherPair = other as StringPair;
      if (otherPair == null) return false;
      return myFirstString == otherPair.myFirstString && mySecondString==otherPair.mySecondString;
    }
  }

  public class StringPairComparator: IComparer {
    public int Compare(object x, object y) {
      // Any non-pair sorts before every pair, and two non-pairs compare as equal. Comparing
      // ("a","z") with ("a","b") ties on First, so Second decides and the result is positive.
      if (x is StringPair || y is StringPair) {
        if (!(x is StringPair)) return -1;
        if (!(y is StringPair)) return 1;
        StringPair left = (StringPair)x;
        StringPair right = (StringPair)y;
        int result = string.Compare(left.First, right.First);
        if (result == 0) {
          return string.Compare(left.Second, right.Second);
        }
        return result;
      } else {
        return 0;
      }
    }
  }
}
