/*
 * A macro with no parameters that yields the name of the current output assembly of the project
 * owning the edited document. EvaluateQuickResult and EvaluateLookupItems both go through
 * Evaluate, so the quick value always equals the single lookup item. When the project has no
 * current output assembly, both are the empty string.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.Resources;

  public class OutputNameMacro : IMacro
  {
    public OutputNameMacro()
    {
    }

    public string Name
    {
      get { return "getOutputName"; }
    }
    
    public string Description
    {
      get { return "Current project output assembly name"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetCurrentOutputMacroDescription(); }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get { return new MacroParameterDescription[] {}; }
    }

    public string PlaceholderValue
    {
      get { return "a"; }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return Evaluate(context);
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Offers exactly one text item, the same string as the quick result.
      return new ILookupItem[]{new TextLookupItem(Evaluate(context))};
    }

    private string Evaluate(IExpressionContext context)
    {
      // The project is reached through the template result's context editor, not through the
      // expression context's own editor.
      IProject project = context.TemplateResult.Context.Editor.Document.ProjectItem.GetProject();
      IAssemblyReference assemblyReference = project.CurrentOutputAssembly;
      if (assemblyReference != null)
        return assemblyReference.Name;
      return "";
    }
  }
}
