using System;
using System.Collections;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// Base names for new variables, taken from an expression, a type or an existing element, and
  /// turned into full names by NamingUtil. A base name is the name without the prefix and suffix
  /// the naming settings add ("Count" for the field "myCount"); "" means no suggestion.
  /// </summary>
  public sealed class NameBuilder
  {
    private NameBuilder()
    {
    }

    public static string BuildFromExpression(IExpression expression)
    {
      if (expression == null)
        return "";
      string name = NamingUtil.GetBaseNameFromExpression(expression);
      return name == null ? "" : name;
    }

    public static string BuildFromType(IType type)
    {
      if (type == null)
        return "";
      string name = NamingUtil.GetBaseNameFromType(type);
      return name == null ? "" : name;
    }

    public static string BuildFromDeclaredElement(IDeclaredElement element)
    {
      if (element == null)
        return "";
      string shortName = element.ShortName;
      if (shortName == null || shortName.Length == 0)
        return "";
      return NamingUtil.GetBaseName(shortName, NamingUtil.GetNamingEntityKind(element));
    }

    /// <summary>
    /// Base names in the order they were added, without empty names and repeats.
    /// </summary>
    public class Names : IEnumerable
    {
      private ArrayList myNames = new ArrayList();

      public void Add(string baseName)
      {
        if (baseName == null || baseName.Length == 0 || myNames.Contains(baseName))
          return;
        myNames.Add(baseName);
      }

      public int Count
      {
        get { return myNames.Count; }
      }

      public string this[int index]
      {
        get { return (string) myNames[index]; }
      }

      /// <summary>
      /// The first name NamingUtil suggests for the first base name that gives any, for an entity
      /// of the given kind; the first base name itself when none does, "" when there is none.
      /// </summary>
      public string GetBestName(NamingEntityKind kind)
      {
        foreach (string baseName in myNames)
        {
          Name[] suggestions = NamingUtil.SuggestVariableNames(baseName, kind, "");
          if (suggestions.Length > 0)
            return suggestions[0].ToString();
        }
        return myNames.Count > 0 ? (string) myNames[0] : "";
      }

      public IEnumerator GetEnumerator()
      {
        return myNames.GetEnumerator();
      }
    }
  }
}
