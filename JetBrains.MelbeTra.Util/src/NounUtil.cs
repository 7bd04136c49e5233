using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// English plurals of nouns, for names made from a singular word.
  /// </summary>
  public static class NounUtil
  {
    /// <summary>
    /// Plurals no suffix rule gives.
    /// </summary>
    private static readonly Dictionary<string, string> ourIrregularPlurals = new Dictionary<string, string>();

    static NounUtil()
    {
      ourIrregularPlurals.Add("mouse", "mice");
      ourIrregularPlurals.Add("man", "men");
      ourIrregularPlurals.Add("woman", "women");
      ourIrregularPlurals.Add("child", "children");
      ourIrregularPlurals.Add("person", "people");
      ourIrregularPlurals.Add("foot", "feet");
      ourIrregularPlurals.Add("tooth", "teeth");
      ourIrregularPlurals.Add("goose", "geese");
    }

    /// <summary>
    /// A word ending in "s" takes "es", a consonant before a final "y" turns it into "ies", any
    /// other word takes "s" ("wax" gives "waxs").
    /// </summary>
    public static string GetPlural(string singular)
    {
      string plural;
      if (ourIrregularPlurals.TryGetValue(singular.ToLower(), out plural))
        return plural;
      if (singular.EndsWith("s"))
        return singular + "es";
      if (singular.EndsWith("y") && singular.Length > 1 && "aeiou".IndexOf(singular[singular.Length - 2]) < 0)
        return singular.Substring(0, singular.Length - 1) + "ies";
      return singular + "s";
    }
  }
}
