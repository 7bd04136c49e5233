/*
 * Computes a base-31 polynomial hash over a character range or a whole string, the same value for
 * the same characters, so lexed tokens match queried words. For "ab": 97 * 31 + 98 = 3105. Large
 * values wrap in an unchecked context.
 */
using String = System.String;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  public class WordIndexHashCode
  {
    public static int Calculate(char[] buffer, int offset, int length) {
      int hashCode = 0;
      for (int j = 0; j < length; j++)
        hashCode = 31 * hashCode + buffer[offset++];
      return hashCode;
    }
    public static int Calculate(String s) {
      int hashCode = 0;
      int len = s.Length;
      for (int j = 0; j < len; j++)
        hashCode = 31 * hashCode + s[j];
      return hashCode;
    }
  }
}
