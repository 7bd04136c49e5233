/*
 * The variableOfType live-template macro offers, as lookup items, the variables visible at the
 * expression offset whose type converts implicitly to the type named by its single parameter.
 * EvaluateLookupItems resolves the type text, commits all documents and finds the token at the
 * offset, then filters the visible variables. When no variable matches, it offers one text item
 * built from the type's lowercased presentable name. When the document has no PSI file, it returns
 * null. EvaluateQuickResult returns null, so results come only through the lookup list.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class VariableOfTypeMacro : IMacro
  {
    public VariableOfTypeMacro()
    {
    }

    public string Name
    {
      get { return "variableOfType"; }
    }

    public string Description
    {
      get { return "Suggest variable of {#0:type}"; }
    }

    public string LongDescription
    {
      get { return Resources.ResourcesMessages.GetVariableOfTypeMacroDescription(); }
    }

    public string PlaceholderValue
    {
      get { return "a"; }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        return new MacroParameterDescription[] { new MacroParameterDescription( ParameterType.Type ) };
      }
    }

    public string EvaluateQuickResult( IMacroParameter[] parameters, IExpressionContext context )
    {
      return null;
    }

    public ILookupItem[] EvaluateLookupItems( IMacroParameter[] parameters, IExpressionContext context )
    {
      IType paramType = GetType( parameters, context );

      IVariable[] variables = GetVariables( parameters, context, paramType );
      
      ArrayList resultList = new ArrayList( );

      // Null comes only from a missing PSI file, and it is passed on as null rather than as an
      // empty array.
      if ( variables == null )
      {
        return null;
      }
      
      if ( variables.Length == 0 )
      {
        // e.g. a type presented as "String" gives the single item "string"; with no usable type
        // the item is "o", and in that case no variable was visible at all, since nothing was
        // filtered.
        string objectName = paramType == null ? "o" : paramType.PresentableName.ToLower( );
        resultList.Add( new TextLookupItem( objectName ) );
      }

      // When the fallback item was added, this loop adds nothing, so the list then has exactly one
      // entry.
      foreach ( IVariable variable in variables )
      {
        resultList.Add( new DeclaredElementLookupItem( new DeclaredElementInfo( variable ) ) );
      }

      return ( ILookupItem[] )resultList.ToArray( typeof ( ILookupItem ) );
    }

    private IType GetType( IMacroParameter[] parameters, IExpressionContext expressionContext )
    {
      // Anything other than exactly one parameter yields a null type, which GetVariables treats as
      // no type filter.
      if ( parameters.Length != 1 )
      {
        return null;
      }

      string typeText = parameters[ 0 ].GetText( expressionContext );
      IProjectItem projectItem = expressionContext.Editor.Document.ProjectItem;

      IType type = null;

      // Empty type text also leaves the type null, so every visible variable is offered.
      if ( typeText != "" )
      {
        type = TypeFactory.CreateTypeInternal( typeText, projectItem.GetProject( ) );
      }

      return type;
    }

    private IVariable[] GetVariables( IMacroParameter[] parameters, IExpressionContext expressionContext, IType type )
    {
      IProjectItem projectItem = expressionContext.Editor.Document.ProjectItem;
      PsiManager manager = PsiManager.GetInstance(projectItem.GetSolution());
      // All documents are committed so the PSI tree matches the editor text before the token is
      // looked up at the offset.
      manager.CommitAllDocuments( );
      IFile file = manager.GetPsiFile(projectItem);

      if ( file == null )
      {
        return null;
      }

      IElement element = file.ToTreeNode( ).FindTokenAt( expressionContext.ExpressionOffset ).ToElement( );
      IVariable[] variables = MacroUtil.GetVisibleVariables( element, "" );
      ArrayList filteredVariables = new ArrayList( );

      foreach ( IVariable variable in variables )
      {
        // A null type keeps every visible variable; otherwise a variable is kept only if its type
        // converts implicitly to the parameter type.
        if ( type == null || variable.Type.IsImplicitlyConvertibleTo( type ) )
        {
          filteredVariables.Add( variable );
        }
      }

      return ( IVariable[] )filteredVariables.ToArray( typeof ( IVariable ) );
    }
  }
}
