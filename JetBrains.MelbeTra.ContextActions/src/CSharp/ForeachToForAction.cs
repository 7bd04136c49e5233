/*
 * Converts a foreach loop over an indexable collection into a for loop. The action is offered
 * while the caret lies between the start of the statement and its left parenthesis. The
 * collection's type must be an array, or must be or derive from IList, IList<T> or Array.
 * ExecuteInternal does nothing here. The post-transaction step receives the resulting for
 * statement as its single data item and starts a template whose "index" field names the loop
 * variable.
 */
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public partial class ForeachToForAction : OneItemContextActionBase
  {
    public ForeachToForAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
    }

    private IForeachStatement FindForeachStatement()
    {
      return (IForeachStatement) GetSelectedElement(typeof (IForeachStatement));
    }

    protected override bool IsAvailableInternal()
    {
      IForeachStatement foreachStatement = FindForeachStatement();
      // The foreach must be complete, with a collection, a body and an iterator declaration, and
      // it must have a valid document range.
      if (foreachStatement == null
        || foreachStatement.Collection == null
        || foreachStatement.Body == null
        || foreachStatement.IteratorDeclaration == null
        || !foreachStatement.GetDocumentRange().IsValid)
        return false;
      
      IForeachStatementNode foreachStatementNode = (IForeachStatementNode) foreachStatement.ToTreeNode();
      
      if (foreachStatementNode.ForeachKeyword == null)
        return false;

      // range from beginning of for till the left parenthesis (excluding)
      TextRange caretableRange =
        new TextRange(foreachStatementNode.GetTreeStartOffset(),
          foreachStatementNode.LPar == null ? foreachStatementNode.ForeachKeyword.GetTreeTextRange().EndOffset : foreachStatementNode.LPar.GetTreeStartOffset());

      // When the left parenthesis is missing, the range ends where the foreach keyword ends. A
      // caret in the parentheses or in the body therefore never offers the action.
      if (!caretableRange.Contains(TreeOffset))
        return false;

      // The collection type decides availability. Declared types pass only via IList, IList<T> or
      // Array, and any array type passes; a collection typed only as IEnumerable<T> does not
      // qualify.
      IType expressionType = foreachStatement.Collection.Type();
      if (expressionType is IDeclaredType)
      {
        IDeclaredType declaredType = expressionType as IDeclaredType;
        if (declaredType == null)
          return false;
        ITypeElement typeElement = declaredType.GetTypeElement();
        if (typeElement == null)
          return false;

        return Inherits(typeElement, PsiManager.Predefined.Type.IList.GetTypeElement())
          || Inherits(typeElement, PsiManager.Predefined.Type.GenericIList.GetTypeElement())
          || Inherits(typeElement, PsiManager.Predefined.Type.Array.GetTypeElement());

      }

      if (expressionType is IArrayType)
        return true;

      return false;
    }

    /// <summary>
    /// The type itself counts as a match, as well as its subtypes.
    /// </summary>
    private bool Inherits(ITypeElement type, ITypeElement @base)
    {
      return type == @base || type.IsSubtypeOf(@base);
    }

    protected override object[] ExecuteInternalPostPSITransaction(params object[] data)
    {
      // If the data is anything other than a single for statement, nothing happens and an empty
      // array is returned.
      if (data.Length != 1 || !(data[0] is IForStatement))
        return new object[0];
      
      IForStatement forStatement = (IForStatement) data[0];


      // The field "index" takes its initial value from SuggestVariableNameMacro and is placed at
      // the ranges FindRanges returns for the for statement.
      TemplateField field = new TemplateField("index", new MacroCallExpression(new SuggestVariableNameMacro()), 0);

      TemplateFieldInfo fieldInfo = TemplateManager.Instance.CreateTemplateFieldInfo(field, FindRanges(forStatement));

      // In the test shell, the template session is advanced through every hotspot until none is
      // left, so it completes without input. Otherwise the live template controller opens an
      // interactive session in the editor.
      if (Shell.Shell.Instance.IsTestShell)
      {
        ITemplateResult templateSession =
          TemplateManager.Instance.ExecuteOver(new TemplateFieldInfo[] {fieldInfo}, TextRange.InvalidRange, TextControl);
        while (templateSession.CurrentField != null)
          templateSession.GoToNextHotspot();
      }
      else
        LiveTemplatesController.Instance.ExecuteTemplateOver(TextControl, TextRange.InvalidRange, fieldInfo);

      return new object[0];
    }


    protected override void ExecuteInternal()
    {
    }

    public override string Text
    {
      get { return "Convert to for"; }
    }
  }
}
