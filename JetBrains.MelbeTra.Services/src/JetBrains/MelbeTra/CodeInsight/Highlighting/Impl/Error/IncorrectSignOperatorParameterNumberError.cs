/*
 * Reports an operator declaration with the wrong number of parameters. It underlines a range the
 * caller supplies rather than one derived from syntax. The constructor stores the operator name,
 * the count and that range, then formats the tooltip from the name and the count.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectSignOperatorParameterNumberError : Error
  {
    private const string MESSAGE = "Cannot define operator '{0}' with {1} parameters";

    private readonly string myName;
    private readonly int myNumber;
    private readonly TextRange myParametersRange;
    private readonly string myMessage;

    public IncorrectSignOperatorParameterNumberError(string name, int number, TextRange parametersRange)
    {
      myName = name;
      myNumber = number;
      myParametersRange = parametersRange;
      // Example: name "+" and number 3 give "Cannot define operator '+' with 3 parameters". The
      // count is formatted exactly as given, so zero prints as 0.
      myMessage = string.Format(MESSAGE, Name, Number);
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
      get { return ParametersRange; }
    }

    public string Name
    {
      get { return myName; }
    }

    public int Number
    {
      get { return myNumber; }
    }

    public TextRange ParametersRange
    {
      get { return myParametersRange; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
