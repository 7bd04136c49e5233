/*
 * Implements a parameterless macro named "lineNumber" that yields the line number of the
 * expression context's start offset, both as its quick result and as a single text lookup item.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class LineNumberMacro : IMacro
  {
    #region Constructor
    public LineNumberMacro()
    {
    }
    #endregion

    #region IMacro Members
    public string Name
    {      
      get
      {
        return "lineNumber";
      }
    }

    public string Description
    {
      get
      {
        return "Current line number";
      }
    }

    public string LongDescription
    {
      get
      {
        return Resources.ResourcesMessages.GetLineNumberMacroDescription();
      }
    }

    /// <summary>
    /// Hotspot.Initialize writes this into the ranges before the macro is evaluated.
    /// </summary>
    public string PlaceholderValue
    {
      get
      {
        return "a";        
      }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        // An empty array, so the macro declares no parameters; parameters passed in are ignored.
        MacroParameterDescription[] result = new MacroParameterDescription[0];
        return result;
      }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return Evaluate(context);
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      ILookupItem[] result = new ILookupItem[1];
      result[0] = new TextLookupItem(Evaluate(context));
      return result;
    }
    #endregion

    #region Evaluation
    /// <summary>
    /// Adds one to the Line from GetCoordsByOffset and returns it as text, so a Line of 0 gives
    /// "1".
    /// </summary>
    private string Evaluate(IExpressionContext context)
    {
      int startOffset = context.StartOffset;
      int line = context.Editor.Document.GetCoordsByOffset(startOffset).Line + 1;
      return "" + line;
    }
    #endregion
  }
}
