/*
 * Declares string operations for taking substrings and for joining two strings around a delimiter
 * character or splitting one by it.
 */
namespace JetBrains.MelbeTra.Util
{
  public interface IStringProcessor
  {
    string Substring(string s, int start, int len);
    string Substring(string s, int start);

    // delim is a separator of 2 strings
    string Combine(string s1, string s2, char delim);
    string LastSplitted(string s1, char delim);
    string LastSplittedPrefix(string s, char delim);
  }
}
