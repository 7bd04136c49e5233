using System;
using System.Globalization;
using System.Text;

namespace JetBrains.MelbeTra.Util
{
  public class StringUtil
  {
    public const char DOT = '.';
    public const char PLUS = '+';

    public static readonly string[] EMPTY_ARRAY = new string[0];
    public const String EMPTY = "";
    public const String SDOT = ".";

    /// <summary>Compares specified strings with respect to namespacing. Returns
    /// <c>true</c> iff each of what and withWhat is equal to the other or contains it as
    /// namespace prefix</summary>
    /// <deprecated>Do not use as very non-reentrant and fuzzy-solution. Use @NamedScope instead.</deprecated>
    public static bool StartsWith(String what, String withWhat)
    {
      if (what == null || withWhat == null) return false;
      if (!what.StartsWith(withWhat)) return false;
      if (what.Length == withWhat.Length) return true;
      // A match must end on a name boundary, so "a.bc" starts with "a" but "abc" does not.
      return what[withWhat.Length] == StringUtil.DOT;
    }

    /// <summary>Combines two dot-qualified strings properly.</summary>
    public static String Combine(String str1, String str2)
    {
      if (str1 == null || str1.Equals("")) return str2;
      if (str2 == null || str2.Equals("")) return str1;
      return str1 + DOT + str2;
    }

    /// <summary>
    /// Returns the name of the entity which is bound to the scope using full-ref name.
    /// </summary>
    public static String ShortName(String name)
    {
      if (name == null) return null;
      // An empty name comes back as "", which is the same result the dot search would give.
      if (name.Length == 0) return ""; // DOT not checked for performance
      int lastIndex = name.LastIndexOf(DOT);
      if (lastIndex < 0)
      { // Not found. No dots inside. Return entire string.
        return name;
      }
      else
      {
        return name.Substring(lastIndex + 1);
      }
    }

    /// <summary>
    /// Searches next qualification of full string. Next qualification 
    /// is a string between ends of <code>partial</code> and dot. E.g.
    /// for
    /// <blockquote>
    /// <code>
    /// partial "org.Example" <br/>
    /// full "org.Example.IAmClass.IAmInternalClass"
    /// </code>
    /// <p/>
    /// method will return "org.Example.IAmClass"
    /// </blockquote> or <code>null</code> if <code>partial == full</code> <p/>
    /// 
    /// Note that result will be <code>partial</code> if <code>full</code> has no dot after
    /// <code>partial.length()</code>
    /// <blockquote>
    /// <code>
    /// partial "org.Example" <br/>
    /// full    "org.Example.IAmClass"
    /// </code>
    /// <p/> will return "org.Example.IAmClass"</blockquote>
    /// </summary>
    /// <returns>if <paramref name="partial"/> is null or not found
    /// as partial qualification at full qualification. <code>null</code>
    /// if <paramref name="partial"/> is full qualification of <paramref name="full"/> </returns>
    public static String NextQualification(String partial, String full)
    {
      // A partial that equals the full name has no next part, so the result is null.
      if (partial == null || full == null || partial.Equals(full)) return null;

      if (partial.Equals(EMPTY))
      { // special case: return first part of full
        int index = full.IndexOf(DOT);
        if (index >= 0)
          return full.Substring(0, index);
        else
          return full;
      }

      if (!full.StartsWith(partial)) return null; // no match
      // full[partial.Length] is safe because the full name starts with the partial and is not
      // equal to it, so it is longer.
      if (full[partial.Length] != DOT) return null; // no match

      int nextDot = full.IndexOf(DOT, partial.Length + 1);
      if (nextDot >= 0)
      {
        return full.Substring(0, nextDot);
      }
      else
      {
        // no more dots, it doesn't mean that this is last part of name, e.g.:
        //    Full:    org.Example.Class+InternalClass
        //    Partial: org.Example "
        // So, returns whole string.

        return full;
      }
    }

    /// <summary>Split given name into last segment and qualification prefix.
    /// For example:<br/>
    /// <code>"System.Collections.ArrayList" &rarr; "ArrayList" and "System.Collections"</code><br/>
    /// Splitting of full and short class names is supported. It means that CLR names
    /// containing '+' signs are handled properly.
    /// </summary>
    /// <status>Unit-tested.</status>
    public static String SplitName(String name, out String qualificationPrefix)
    {
      return SplitNameInternal(name, new char[] {StringUtil.DOT}, out qualificationPrefix);
    }

    /// <summary>Internal implementation of SplitName methods that operates with
    /// an array of chars</summary>
    /// <param name="name">Name to split</param>
    /// <param name="splitChars">List of chars used as a splitter</param>
    /// <param name="qualificationPrefix">out parameter which will store qualification prefix</param>
    /// <status>Unit-tested.</status>
    private static String SplitNameInternal(String name, char[] splitChars, out String qualificationPrefix)
    {
      if (name == null)
      {
        qualificationPrefix = null;
        return null;
      }
      // Only the last separator counts, so "a.b.c" gives "c" with the prefix "a.b". With no
      // separator at all the prefix is null, not empty.
      int place = name.LastIndexOfAny(splitChars);
      if (place == -1)
      {
        qualificationPrefix = null;
        return name;
      }
      qualificationPrefix = name.Substring(0, place);
      return name.Substring(place + 1);
    }

    /// <summary>Works just like SplitName but takes plus-sign into account.
    /// For example class "Outer+Inner" from assembly "asm.dll" will be splitted into
    /// [Inner, Outer+Inner, asm.dll].</summary>
    /// <status>Unit-tested.</status>
    public static String SplitCLRName(String name, out String qualificationPrefix)
    {
      return SplitNameInternal(name, new char[] {StringUtil.DOT, PLUS}, out qualificationPrefix);
    }

    /// <summary>This method will completely split FQ name. Returned array will have as
    /// number of parts as many levels are there from leaf name to root of the namespace.
    /// The order of parts will be the same as order of names in the initial array (the
    /// first part will be the first name in the array).</summary>
    public static String[] FullySplitFQName(String fqName)
    {
      // Empty parts are kept, e.g. "a..b" gives "a", "", "b". A null name throws.
      return fqName.Split(DOT);
    }

    /// <summary>This method will completely split FQ name. Result will be two parts
    /// with the first one containing qualification and the second one will contain the
    /// short name. For example "qualified.name" will be split into "qualified" and "name".
    /// Some qualifications might be empty like here: ".Name" -> "" and "Name". 
    /// Postcondition: result[0] + "." + result[1] == fqName.</summary>
    public static String[] SplitFQName(String fqName)
    {
      Logger.Assert(fqName != null);
      int dotIndex = fqName.LastIndexOf(DOT);
      if (dotIndex >= 0)
        return new String[] { fqName.Substring(0, dotIndex), fqName.Substring(dotIndex + 1) };

      else
  return new String[] { "", fqName };
    }
    
    /// <summary>This method will combine array of strings into single full-qualified
    /// name. The order of parts in resulting name will be the same as the order of the
    /// parts in the initial array (the first element of the array will be the first part
    /// of the name).</summary>
    public static String MakeFQName(String[] parts)
    {
      String name = "";
      for (int i = 0; i < parts.Length; i++)
      {
        String part = parts[i];
        name = MakeFQName(name, part);
      }

      return name;
    }

    /// <summary>This method will create fully-qualified name from two names, one for namespace
    /// and other for class in it. For example for <paramref name="namespaceName"/> = "org.Example" and
    /// <paramref name="className"/> = "Class" it will create "org.Example.Class".</summary>
    public static String MakeFQName(String namespaceName, String className)
    {
      // An empty namespace adds no leading dot, and an empty class name adds no trailing dot.
      if (namespaceName != String.Empty)
        return namespaceName + (className == String.Empty ? className : (SDOT + className));
      else
        return className;
    }

    /// <summary>Splits specified string into array of substrings using given delimiter
    /// string. If <paramref name="keepEmpty"/> is <c>false</c> removes empty substrings
    /// from result.<hr/> There is a way to do the same with regular expressions, but this
    /// way is faster and easier to understand</summary>
    public static String[] Split(String stringToSplit, String delimChars, bool keepEmpty)
    {
      // Each character of the delimiter string is a separator of its own, not the string as a
      // whole.
      String[] strings = stringToSplit.Split(delimChars.ToCharArray());

      if (!keepEmpty)
      {
        int nonEmptyStrings = 0;
        foreach (String s in strings)
          if (!s.Equals(""))
            nonEmptyStrings++;

        String[] reallyStrings = new String[nonEmptyStrings];
        foreach (String s in strings)
          if (!s.Equals(""))
            reallyStrings[reallyStrings.Length - nonEmptyStrings--] = s;
        strings = reallyStrings;
      }
      return strings;
    }

    /// <summary>Finds the longest dot-qualified prefix of <paramref name="qualified2"/> whose
    /// parts equal the trailing parts of <paramref name="qualified1"/>.
    /// <paramref name="foundIndex"/> receives the index of the first matching part in
    /// <paramref name="qualified1"/>.</summary>
    public static String GetCommon(String qualified1, String qualified2, out int foundIndex)
    {
      foundIndex = 0;
      String[] parts1 = FullySplitFQName(qualified1);
      // Parts are dropped from the end of qualified2 until they match the last parts of
      // qualified1. E.g. "a.b.c" and "b.c.d" give "b.c" with foundIndex 1.
      while (qualified2 != null && qualified2.Length > 0)
      {
        String[] parts2 = FullySplitFQName(qualified2);
        if (parts2.Length <= parts1.Length)
        {
          foundIndex = parts1.Length - parts2.Length;
          bool matches = true;
          for (int i = 0; i < parts2.Length; i++)
          {
            if (!parts2[i].Equals(parts1[foundIndex + i]))
            {
              matches = false;
              break;
            }
          }
          if (matches)
            break;
        }
        // SplitName gives a null prefix once there are no dots left, which ends the loop and
        // returns null.
        SplitName(qualified2, out qualified2);
      }
      return qualified2;
    }

    /// <summary>Decapitalizes first letter of the string. For example
    /// "ProperOrgExampleClass" -> "properOrgExampleClass".</summary>
    /// <param name="s">String to decapitalize.</param>
    /// <returns>Decapitalized string (with first letter lowercase).
    /// If <c>s</c> is <c>null</c> or empty, returns <paramref name="s"/>.
    /// </returns>
    public static String Decapitalize(String s)
    {
      if (s == null || s.Equals("")) return s;
      Char oldFirst = s[0];
      Char newFirst = Char.ToLower(oldFirst, CultureInfo.InvariantCulture);
      // When the first letter does not change, the same string comes back without a copy being
      // made.
      if (oldFirst.Equals(newFirst)) return s;
      return newFirst + s.Substring(1);
    }

    /// <summary>Capitalizes first letter of the string e.g. foo gets transformed to Foo.</summary>
    /// <param name="s">String to capitalize.</param>
    /// <returns>Capitalized string (with first letter uppercase).</returns>
    public static String Capitalize(String s)
    {
      if (s == null || s.Equals("")) return s;
      Char oldFirst = s[0];
      Char newFirst = Char.ToUpper(oldFirst, CultureInfo.InvariantCulture);
      if (oldFirst.Equals(newFirst)) return s;
      return newFirst + s.Substring(1);
    }

    /// <summary>Removes given suffix from string.</summary>
    /// <param name="from">String</param>
    /// <param name="what">Suffix</param>
    /// <returns><paramref name="from"/>, with <paramref name="what"/> cut from the 
    /// end if <paramref name="from"/> indeed ends with this string and 
    /// <paramref name="from"/> not empty and not null.</returns>
    ///<deprecated>Use String.TrimEnd</deprecated>
    public static String TrimFromEnd(String from, String what)
    {
      if (from == null || from.Equals("") || what == null || what.Equals(""))
        return from;
      // EndsWith here uses the current culture when comparing.
      if (!from.EndsWith(what)) return from;
      return from.Substring(0, from.Length - what.Length);
    }

    /// <summary>Unquotes first and last double-quote chars. E.g. string like
    /// <code>'&quot;Here is &amp;quote;this string&quot;'</code> will be
    /// unquoted into <code>'Here is "this string"'</code></summary>
    public static String Unquote(String s)
    {
      // Only a matching pair of quotes at both ends is removed. Escaped quotes inside are left as
      // they are.
      if (s.Length >= 2 && s[0] == '\"' && s[s.Length - 1] == '\"')
        return s.Substring(1, s.Length - 2);
      else
        return s;
    }

    /// <summary>Escapes given string using backslash</summary>
    public static String Escape(String s)
    {
      // Backslashes must be doubled first, or the backslashes added for the quotes would be
      // doubled again.
      return s.Replace(@"\", @"\\").Replace("\"", "\\\"").Replace("'", "\\'");
    }

    /// <summary>
    /// This function takes a string and transforms it by capitalizing every first letter of a one-word
    /// </summary>
    /// <param name="s">String for transformation</param>
    /// <returns>Transformed string</returns>
    public static String CapitalizeWords(String s)
    {
      char[] data = s.ToCharArray();
      int length = data.Length;
      if (length == 0)
        return s;
      data[0] = char.ToUpper(data[0], CultureInfo.InvariantCulture);

      for (int i = 1; i < length; i++)
        if (char.IsWhiteSpace(data[i - 1]))
          data[i] = char.ToUpper(data[i], CultureInfo.InvariantCulture);

      return new String(data);
    }

    /// <summary> Removes all whitespace characters from string </summary>
    public static string CutSpaces(string s)
    {
      if (s == null)
        return null;

      StringBuilder sb = new StringBuilder();
      CutSpaces(s, sb);
      return sb.ToString();
    }

    public static void CutSpaces(string s, StringBuilder sb)
    {
      for (int i = 0; i < s.Length; i++)
      {
        char ch = s[i];
        if (!char.IsWhiteSpace(ch))
          sb.Append(ch);
      }
    }

    /// <summary> Replace tab char to space and add spaces to next tab position</summary>
    public static string ExpandTabs(string s, int startOffset, uint tabsize)
    {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < s.Length; i++)
      {
        char ch = s[i];
        if (ch == '\t')
          sb.Append(' ', (int)(tabsize - ((startOffset + sb.Length) % tabsize)));
        else
          sb.Append(ch);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Count entry character to string s.
    /// </summary>
    public static int Count(string s, char ch)
    {
      if (s == null)
        return 0;

      int delta = 0;
      foreach (char c in s)
        if (c == ch)
          delta++;
      return delta;
    }


    /// <summary> Concatenates array to the string with comma as separator. </summary>
    public static String StringArrayText(string[] array) {
      if (array == null || array.Length == 0)
        return string.Empty;

      // Null elements become empty text, and nothing is escaped or quoted.
      StringBuilder text = new StringBuilder(array[0]);
      for (int i = 1; i < array.Length; i++) {
        text.Append(",");
        text.Append(array[i]);
      }

      return text.ToString();
    }
  }
}
