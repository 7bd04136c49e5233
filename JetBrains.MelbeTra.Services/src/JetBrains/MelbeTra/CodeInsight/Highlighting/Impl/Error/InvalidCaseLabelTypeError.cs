/*
 * Reports a switch case label whose value cannot be converted to the type of the switch condition.
 * The tooltip is built at construction from the computed type of the label value and from the
 * condition type. The underline covers the label's value expression.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class InvalidCaseLabelTypeError : Error
  {
    private const string MESSAGE = "Cannot convert expression of type '{0}' to type '{1}'";

    private readonly ISwitchLabelStatement myLabel;
    private readonly IType myConditionType;

    private readonly string myMessage;

    public InvalidCaseLabelTypeError(ISwitchLabelStatement label, IType conditionType)
    {
      myLabel = label;
      myConditionType = conditionType;
      // The label value's type is computed here with Type(), while the condition type is passed
      // in. For example, a value presenting as 'string' checked against a condition presenting as
      // 'int' gives "Cannot convert expression of type 'string' to type 'int'".
      myMessage = string.Format(MESSAGE, Label.ValueExpression.Type().PresentableName, ConditionType.PresentableName);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get { return Label.ValueExpression.ToTreeNode().GetRange(); }
    }

    public ISwitchLabelStatement Label
    {
      get { return myLabel; }
    }

    public IType ConditionType
    {
      get { return myConditionType; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
