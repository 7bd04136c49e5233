/*
 * Macro that offers the DefaultNamespace property of the project owning the edited document as a
 * single lookup item. It takes no parameters and gives no quick result.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class DefaultNamespaceMacro : IMacro
  {
    public DefaultNamespaceMacro()
    {
    }

    public string Name
    {
      get { return "getDefaultNamespace"; }
    }

    public string Description
    {
      get { return "Default namespace"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetDefaultNamespaceMacroDescription(); }
    }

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

    /// <summary>
    /// Always null, so the value is available only through the lookup list.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return null;
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Walks from the editor document to its project item and then to the owning project. The
      // property value is cast to string, so a value of another type throws InvalidCastException,
      // and a null value yields a lookup item with null text.
      IProject project = context.TemplateResult.Context.Editor.Document.ProjectItem.GetProject();
      string result = (string) project.GetProperty("DefaultNamespace");
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem(result)
        };
    }
  }

}
