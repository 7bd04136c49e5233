/*
 * Macro that builds a namespace for the current file from the project's DefaultNamespace property
 * followed by the names of the folders between the file and its project. It takes no parameters,
 * gives no quick result and returns the composed name as one lookup item.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class FileDefaultNamespaceMacro : IMacro
  {
    public FileDefaultNamespaceMacro()
    {
    }

    public string Name
    {
      get { return "fileDefaultNamespace"; }
    }

    public string Description
    {
      get { return "Default namespace for current file"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetFileDefaultNamespaceMacroDescription(); }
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

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return null;
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      IProjectItem item = context.TemplateResult.Context.Editor.Document.ProjectItem;
      IProject project = item.GetProject();
      string result = (string) project.GetProperty("DefaultNamespace");
      // A dot follows only a non-empty default namespace. With no folders in between, the result
      // keeps that trailing dot, for example "App.".
      if(result.Length > 0)
        result += ".";

      // Starts at the file's parent and climbs until it reaches the project, putting each name,
      // passed through StringUtil.Capitalize, in front of the earlier ones. For example, a file in
      // folder Views inside folder Ui of a project with namespace App gives "App." plus "Views",
      // then "Ui.Views", ending as "App.Ui.Views".
      item = item.GetParent();
      string extra = "";
      while(item != null && !(item is IProject))
      {
        string cur = item.Name;
        cur = StringUtil.Capitalize(cur);
        extra = cur + ((extra.Length > 0) ? "." + extra : "");
        item = item.GetParent();
      }
      result += extra;

      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem(result)
        };
    }
  }

}
