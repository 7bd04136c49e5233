/*
 * Swaps the two sides of plain "=" assignments, turning "a = b;" into "b = a;". With a selection,
 * it collects every qualifying assignment statement among the selected statements of the enclosing
 * block. Without a selection, it takes the assignment at the caret, and only when the caret lies
 * between its operands. Availability and execution compute the same list, and the availability
 * check also records whether the title should be plural.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class ReverseAssignmentAction : OneItemContextActionBase
  {
    /// <summary>
    /// Set by IsAvailableInternal and read by Text, so the title reflects the last availability
    /// check.
    /// </summary>
    bool myManyResuils = false;
    public ReverseAssignmentAction(ICSharpContextActionDataProvider provider) : base(provider) { }

    IAssignmentExpression FindAssignmentExpression()
    {
      return (IAssignmentExpression) GetSelectedElement(typeof (IAssignmentExpression));
    }

    IBlock FindBlock()
    {
      if (PsiFile == null) return null;
      TextRange range = SelectedRange;
      if (! range.IsValid) return null;
      IElement element = PsiFile.FindElementAt(range);
      if (element == null) return null;

      return (IBlock) element.GetContainingElement(typeof (IBlock), true);
    }

    /// <summary>
    /// Both operands must be a parenthesized expression, a reference or an element access; any
    /// other form disqualifies the assignment.
    /// </summary>
    bool CheckExpression(IExpression expression)
    {
      return expression is IParenthesizedExpression || expression is IReferenceExpression || expression is IElementAccessExpression;
    }

  	bool CheckAssignmentExpression(IAssignmentExpression expression)
  	{
      if (expression == null) return false;
  	  return CheckExpression(expression.Source) && CheckExpression(expression.Dest);
  	}

    ArrayList FindExpressionsToReverse()
    {
      ArrayList result = new ArrayList();
      if (SelectedRange.IsValid)
      {
        IBlock block = FindBlock();
        if (block == null) return result;

        IStatementsRange range = block.GetStatementsRange(SelectedRange);
        if (range == null) return result;

        foreach (IStatement statement in range.Statements)
        {
          IExpressionStatement expressionStatement = statement as IExpressionStatement;
          if (expressionStatement != null)
          {
            IAssignmentExpression assignment = expressionStatement.Expression as IAssignmentExpression;
            if (CheckAssignmentExpression(assignment) && assignment.AssignmentType == AssignmentType.EQ)
              result.Add(assignment);
          }
        }
      }
      else
      {
        IAssignmentExpression assignmentExpression = FindAssignmentExpression();
        // The assignment must form a whole expression statement; one nested inside another
        // expression is not offered.
        if (ExpressionStatementNavigator.GetByExpression(assignmentExpression) == null) return result;
        if (!CheckAssignmentExpression(assignmentExpression)) return result;
        if (assignmentExpression.AssignmentType != AssignmentType.EQ) return result;

        IAssignmentExpressionNode assignNode = (IAssignmentExpressionNode) assignmentExpression.ToTreeNode();
        // For "a = b" the range runs from the end of "a" to the start of "b", covering the
        // operator and the spaces around it.
        TextRange textRangeBetweenOperands = new TextRange(assignmentExpression.Dest.GetTreeTextRange().EndOffset, assignmentExpression.Source.GetTreeStartOffset());
        if (assignNode.Operator == null || !textRangeBetweenOperands.Contains(TreeOffset)) return result;

        result.Add(assignmentExpression); 
      }
      return result;
    }

    protected override bool IsAvailableInternal()
    {
      ArrayList l = FindExpressionsToReverse();
      myManyResuils = l.Count > 1;
      return l.Count > 0;
    }
    
    protected override void ExecuteInternal()
    {
      ArrayList l = FindExpressionsToReverse();
      foreach(IAssignmentExpression assignment in l)
      {
        // The template puts Source first and Dest last and reuses the operator text of the
        // original node; each replaced expression is then formatted.
        FormatWithDefaultProfile(assignment.ReplaceBy(PsiManager.ElementFactory.CreateExpression("$0 $1 $2", assignment.Source,
          ((IAssignmentExpressionNode) assignment.ToTreeNode()).Operator.GetText(), assignment.Dest)));
      }
    }

    public override string Text
    {
      get
      {
        if (! myManyResuils) return "Reverse assignment";
        else return "Reverse assignments";
      }
    }
  }
}
