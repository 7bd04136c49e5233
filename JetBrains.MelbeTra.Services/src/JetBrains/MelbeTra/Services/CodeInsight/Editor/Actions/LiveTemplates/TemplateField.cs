/*
 * A named template field: the expression that computes its value and the index of its initial
 * range. It is built directly or from TemplateFieldData, whose expression text is parsed by
 * MacroParser.
 */
using System;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class TemplateField : ICloneable
  {
    private string myName;
    private ITemplateExpression myExpression;
    private int myInitialRange;

    public string Name
    {
      get { return myName; }
    }

    public int InitialRange
    {
      get { return myInitialRange; }
      set { myInitialRange = value; }
    }

    public ITemplateExpression Expression
    {
      get { return myExpression; }
      set { myExpression = value; }
    }

    public TemplateField( string name, ITemplateExpression expression, int initialRange )
    {
      myName = name;
      myExpression = expression;
      myInitialRange = initialRange;
    }

    public TemplateField( TemplateFieldData data )
    {
      myName = data.Name;
      myExpression = MacroParser.Parse( data.Expression );
      myInitialRange = data.InitialRange;
    }

    public object Clone( )
    {
      // The expression is cloned rather than shared, so a copy never holds the same expression
      // object; a null expression stays null.
      return new TemplateField( myName, ( myExpression == null ) ? null :
        ( ITemplateExpression )myExpression.Clone( ), myInitialRange );
    }
  }
}
