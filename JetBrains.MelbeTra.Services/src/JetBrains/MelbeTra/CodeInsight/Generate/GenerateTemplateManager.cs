using System.Collections;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Generate
{
  /// <summary>
  /// Bodies of generated members: AddDefaultBody gives each body of a declaration the engine's
  /// default contents (throw new NotImplementedException(), else the default value returned), and
  /// after the change DoExecuteTemplate selects the first of them in the text control, as the
  /// engine's generate actions and create-from-usage fixes do (QuickFixUtil.ExecuteTemplate).
  /// </summary>
  public class GenerateTemplateManager
  {
    private readonly IProject myProject;
    private readonly ITextControl myTextControl;
    private readonly ArrayList myFunctions = new ArrayList();

    public GenerateTemplateManager(IProject project, ITextControl textControl)
    {
      myProject = project;
      myTextControl = textControl;
    }

    public IProject Project
    {
      get { return myProject; }
    }

    /// <summary>
    /// A method, operator or accessor gets one body; a property, indexer or event one for each of
    /// its accessors.
    /// </summary>
    public void AddDefaultBody(IDeclaration declaration)
    {
      if (declaration is IFunctionDeclaration)
        AddBody((IFunctionDeclaration) declaration);
      else if (declaration is IPropertyDeclaration)
        AddBodies(((IPropertyDeclaration) declaration).AccessorDeclarations);
      else if (declaration is IIndexerDeclaration)
        AddBodies(((IIndexerDeclaration) declaration).AccessorDeclarations);
      else if (declaration is IEventDeclaration)
        AddBodies(((IEventDeclaration) declaration).AccessorDeclarations);
    }

    private void AddBodies(IAccessorDeclaration[] accessors)
    {
      foreach (IAccessorDeclaration accessor in accessors)
        AddBody(accessor);
    }

    private void AddBody(IFunctionDeclaration function)
    {
      IElementFactory factory = function.GetManager().ElementFactory;
      IBlock body = function.SetBody(factory.CreateEmptyBlock());
      if (!OverridesUtil.AddDefaultBodyContents(factory, body))
      {
        IType returnType = ((IFunction) function.DeclaredElement).ReturnType;
        if (returnType != null && !returnType.Equals(Predefined.GetInstance(function.GetManager().Solution).Type.Void))
          body.AddStatementAfter(factory.CreateStatement("return " + DefaultValueUtil.DefaultValueText(returnType) + ";", new object[0]), null);
      }
      myFunctions.Add(function);
    }

    public static void DoExecuteTemplate(GenerateTemplateManager manager)
    {
      TextRange range = TextRange.InvalidRange;
      foreach (IFunctionDeclaration function in manager.myFunctions)
        if (function.IsValid() && function.Body != null && function.Body.Statements.Length > 0)
        {
          range = function.Body.Statements[0].GetTreeTextRange();
          break;
        }
      QuickFixUtil.ExecuteTemplate(TemplateManager.Instance, manager.myTextControl, range);
    }
  }
}
