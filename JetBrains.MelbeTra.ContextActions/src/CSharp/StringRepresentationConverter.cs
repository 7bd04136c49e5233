/*
 * Converts the text of C# string literals between regular and verbatim forms. GetStringType
 * decides the form from a leading '@'; DeQuote and Quote strip or add the delimiters for that
 * form. ConcatinateAndDeQuote combines these to append a literal's content to a builder in a
 * preferred form, converting verbatim content to regular escapes when needed. UsesEscapeSequences
 * and UsesVerbatimSequences report whether a body depends on one form, and DecodeFormat doubles
 * braces so text reads literally inside a format string. The only shared state is a static set of
 * line-break characters.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp {
  using System;
  using System.Text;

  public sealed class StringRepresentationConverter : object {
    /// <summary>
    /// The line-break characters C#, treats as line terminators: CR, LF, next line, line separator
    /// and paragraph separator; finding one raw in a body means only a verbatim literal can hold
    /// it.
    /// </summary>
    private static readonly char[]/*!!*/ ourLineCharacters = {
                                                                       '\r' /*0xD*/, '\n' /*0xA*/, '\x85' /*0x85*/, '\x2028' /*0x2028*/, '\x2029' /*0x2029*/
                                                                     };

    /// <summary>
    /// Only the first character is examined, so any text without a leading '@', including empty
    /// text, counts as regular.
    /// </summary>
    public StringType GetStringType(string txt) {
      if (!txt.StartsWith("@"))
        return StringType.REGULAR;
      return StringType.VERBATIM;
    }

    public string DeQuote(string txt) {
      switch (GetStringType(txt)) {
        case StringType.REGULAR:
          // Drops one quote at each end, e.g. "ab" in quotes (length 4) gives Substring(1, 2) =
          // ab; text shorter than two characters makes Substring throw.
          return txt.Substring(1, txt.Length - 2);
        case StringType.VERBATIM:
          // Drops '@' plus the opening quote and the closing quote, e.g. @"ab" (length 5) gives
          // Substring(2, 2) = ab.
          return txt.Substring(2, txt.Length - 3);
      }
      throw new ArgumentException();
    }

    public string Quote(string str, StringType type) {
      switch (type) {
        case StringType.REGULAR:
          return "\"" + str + "\"";
        case StringType.VERBATIM:
          return "@\"" + str + "\"";
      }
      throw new ArgumentException();
    }

    public bool UsesEscapeSequences(string txt) {
      return txt.IndexOf('\\') >= 0;
    }

    public bool UsesVerbatimSequences(string txt) {
      return txt.IndexOfAny(ourLineCharacters) >= 0 || (txt.IndexOf("\"\"") >= 0);
    }

    /// <summary>
    /// Verbatim content is converted to regular escapes; regular content is accepted as verbatim
    /// only when it contains no backslash, otherwise an exception is thrown.
    /// </summary>
    public void ConcatinateAndDeQuote(string str, StringBuilder bld, StringType preferedType) {
      StringType curType = GetStringType(str);
      string val = DeQuote(str);
      if (curType == preferedType) {
        bld.Append(val);
        return;
      }
      if (curType == StringType.VERBATIM && preferedType == StringType.REGULAR) {
        bld.Append(ConvertVerbatimStringToRegular(val));
        return;
      }
      if (curType == StringType.REGULAR && preferedType == StringType.VERBATIM) {
        if (!UsesEscapeSequences(val)) {
          bld.Append(val);
          return;
        }
        throw new ArgumentException("Unable to convert espcape string to Verbatim String");
      }
    }

    /// <summary>
    /// Takes dequoted verbatim content and returns an equivalent regular-literal body: a""b becomes
    /// a\"b, a backslash becomes \\, and each line-break character becomes its escape.
    /// </summary>
    public string ConvertVerbatimStringToRegular(string str) {
      int ptr = 0;
      int len = str.Length;
      char[] chrs = str.ToCharArray();
      StringBuilder bld = new StringBuilder();
      while (ptr < len) {
        switch (chrs[ptr]) {
          case '\\':
            bld.Append(@"\\");
            ptr++;
            break;
          case '\x85':
            bld.Append(@"\u0085");
            ptr++;
            break;
          case '\x2028':
            bld.Append(@"\u2028");
            ptr++;
            break;
          case '\x2029':
            bld.Append(@"\u2029");
            ptr++;
            break;
          case '\n':
            bld.Append(@"\n");
            ptr++;
            break;
          case '\r':
            bld.Append(@"\r");
            ptr++;
            break;
          case '\"':
            // Inside a verbatim literal a doubled quote stands for one quote, so both characters
            // are consumed and a single escaped quote is written.
            if (ptr + 1 < len && chrs[ptr + 1] == '\"') {
              bld.Append("\\\"");
              ptr += 2;
              continue;
            }
            bld.Append(chrs[ptr]);
            ptr++;
            break;
          default:
            bld.Append(chrs[ptr]);
            ptr++;
            continue;
        }
      }
      return bld.ToString();
    }

    /// <summary>
    /// Doubles every brace so String.Format prints it as written, e.g. {0} becomes {{0}}.
    /// </summary>
    public string DecodeFormat(string text) {
      StringBuilder bld = new StringBuilder();
      char[] chrs = text.ToCharArray();
      int len = text.Length;
      for (int ptr = 0; ptr < len; ptr++) {
        switch (chrs[ptr]) {
          case '{':
            bld.Append("{{");
            break;
          case '}':
            bld.Append("}}");
            break;
          default:
            bld.Append(chrs[ptr]);
            break;
        }
      }
      return bld.ToString();
    }
  }
}
