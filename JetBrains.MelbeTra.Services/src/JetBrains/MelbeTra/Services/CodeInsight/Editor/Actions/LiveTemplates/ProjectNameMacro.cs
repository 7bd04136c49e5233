/*
 * A macro with no parameters that yields the name of the project owning the edited document.
 * EvaluateQuickResult and EvaluateLookupItems share Evaluate, so the quick value always equals the
 * one lookup item offered.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.Resources;

  public class ProjectNameMacro : IMacro
  {
    public ProjectNameMacro()
    {
    }

    public string Name
    {
      get { return "getProjectName"; }
    }
    
    public string Description
    {
      get { return "Current project name"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetProjectNameMacroDescription(); }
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
      // Offers exactly one text item, the project name.
      return new ILookupItem[]{new TextLookupItem(Evaluate(context))};
    }

    private string Evaluate(IExpressionContext context)
    {
      // Goes through the template result's context editor to its document's project item, then to
      // that item's project.
      return context.TemplateResult.Context.Editor.Document.ProjectItem.GetProject().Name;
    }
  }
}
