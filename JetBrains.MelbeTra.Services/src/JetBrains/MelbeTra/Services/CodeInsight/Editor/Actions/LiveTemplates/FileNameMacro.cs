/*
 * Supplies the "getFileName" live-template macro, whose value is the Name of the project item
 * behind the edited document; the quick result and the single lookup item both come from one
 * private Evaluate, so they always carry the same text.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Live-template macro "getFileName": the name of the project item of the document, with any
  /// extension kept as it is.
  /// </summary>
  public class FileNameMacro : IMacro
  {
    public FileNameMacro()
    {
    }

    public string Name
    {
      get { return "getFileName"; }
    }

    public string Description
    {
      get { return "Current file name"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetFileNameMacroDescription(); }
    }

    /// <summary>
    /// An empty parameter list means the macro takes no arguments, so the parameters passed to both
    /// evaluate methods are never read.
    /// </summary>
    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        return new MacroParameterDescription[]
          {
          };
      }
    }
    public string PlaceholderValue
    {
      get
      {
        return "a";
      }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return Evaluate(context);
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem(Evaluate(context))
        };
    }

    /// <summary>
    /// Reaches the document through TemplateResult.Context rather than the expression context's own
    /// Editor, and checks nothing for null along that chain.
    /// </summary>
    string Evaluate(IExpressionContext context)
    {
      return context.TemplateResult.Context.Editor.Document.ProjectItem.Name;
    }
  }
}
