/*
 * Carries three values that the constructor sets and the setters can replace, with no checks and
 * no values derived from them.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Plain data form of a field, with the expression kept as unparsed text.
  /// </summary>
  public class TemplateFieldData
  {
    private string myName;
    private string myExpression;
    private int myInitialRange;

    public string Name
    {
      get { return myName; }
      set { myName = value; }
    }

    public string Expression
    {
      get { return myExpression; }
      set { myExpression = value; }
    }

    public int InitialRange
    {
      get { return myInitialRange; }
      set { myInitialRange = value; }
    }

    /// <summary>
    /// Arguments are stored as given, so a null name or expression is kept and returned unchanged
    /// by the getters.
    /// </summary>
    public TemplateFieldData( string name, string expression, int initialRange )
    {
      myName = name;
      myExpression = expression;
      myInitialRange = initialRange;
    }
  }
}
