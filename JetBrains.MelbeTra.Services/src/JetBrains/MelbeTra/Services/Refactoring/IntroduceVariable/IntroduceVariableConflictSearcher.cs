/*
 * Looks for conflicts when an expression is introduced as a local variable. One check warns when a
 * usage sits in a while, do or for condition, or in a for iterator, and a local it reads is
 * written inside that loop statement. Name clashes go to a NewLocalElementConflictSearcher over
 * the scope of the statement. SearchConflicts fills the list that NonResolveableConflicts returns.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable
{
  public class IntroduceVariableConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// Visits every descendant, since it never stops early, and collects each local variable or
    /// local constant that a reference resolves to; the same variable can be added more than once.
    /// </summary>
    private class ReferencedVariablesCollector : IRecursiveElementProcessor
    {
      private ArrayList myVariables = new ArrayList();

      public ArrayList Variables
      {
        get 
        { 
          return myVariables; 
        }
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        foreach (IReference reference in element.GetReferences())
        {
          IDeclaredElement variable = reference.Resolve();
          if (variable is ILocalVariable || variable is ILocalConstant)
          {
            myVariables.Add(variable);
          }
        }
      }

      public void ProcessAfterInterior(IElement element)
      {}
    }

    private class VariableModifiedInLoop : IConflict
    {
      private string myDescription;

      /// <summary>
      /// The variable's name is formatted once, here, and reused by Description.
      /// </summary>
      public VariableModifiedInLoop(IVariable variable)
      {
        myDescription = DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(variable);
      }

      public string Description
      {
        get
        {
          return myDescription + " is modified in loop. Introducing variable might break code logic"; 
        }
      }
    }

    private NewLocalElementConflictSearcher mySearcher;
    private ArrayList myConflicts = new ArrayList();
    private IExpression[] myUsages;

    public IntroduceVariableConflictSearcher(IStatement statement, IExpression[] usages, string name)
    {
      // Searches the scope that holds the statement and excludes no elements.
      mySearcher = new NewLocalElementConflictSearcher(CodeInsightUtil.GetScope(statement), statement, name,new IDeclaredElement[0]);
      myUsages = usages;
    }

    public IConflict[] NonResolveableConflicts
    {
      get { return (IConflict[])myConflicts.ToArray(typeof(IConflict)); }
    }

    /// <summary>
    /// Only name conflicts can be fixed; loop conflicts stay in the list.
    /// </summary>
    public void FixResolveableConflicts()
    {
      mySearcher.FixResolveableConflicts();
    }

    public void SearchConflicts()
    {
      // Only the first usage found inside a loop is checked, and the loop then stops.
      foreach (IExpression usage in myUsages)
      {
        if (IsUsedInLoop(usage))
        {
          ReferencedVariablesCollector collector = new ReferencedVariablesCollector();
          myUsages[0].ProcessDescendants(collector);
          foreach (IVariable variable in collector.Variables)
          {
            if (IsModifiedInLoop(variable, usage.GetContainingStatement()))
            {
              myConflicts.Add(new VariableModifiedInLoop(variable));
            }
          }
          break;
        }
      }

      mySearcher.SearchConflicts();
      myConflicts.AddRange(mySearcher.NonResolveableConflicts);
    }

    /// <summary>
    /// Climbs to the outermost expression and checks whether it is a loop condition or a for
    /// iterator. For i + 1 in while (i + 1 &lt; n), the outermost expression is the condition, so
    /// the result is true; a usage in the loop body gives false.
    /// </summary>
    private bool IsUsedInLoop(IExpression expression)
    {
      while (expression.GetContainingExpression() != null)
      {
        expression = expression.GetContainingExpression();
      }
      if (WhileStatementNavigator.GetByCondition(expression) != null)
        return true;
      if (DoStatementNavigator.GetByCondition(expression) != null)
        return true;
      if (ForStatementNavigator.GetByCondition(expression) != null)
        return true;
      if (ForStatementNavigator.GetByIteratorExpression(expression) != null)
        return true;
      return false;
    }

    private bool IsModifiedInLoop(IVariable variable, IStatement loop)
    {
      // Finds every reference in the variable's accessibility domain, without progress reporting.
      IReference[] references = variable.GetManager().Finder.FindReferences(variable, variable.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);
      foreach (IReference reference in references)
      {
        IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
        // A write counts when it is inside the loop that holds the expression, in its header or
        // its body, such as i++ in the body of while (i < n).
        if (referenceExpression != null && (ExpressionAccessType.Write & referenceExpression.GetAccessType()) != 0 &&
          loop.GetTreeTextRange().Contains(referenceExpression.GetTreeTextRange()))
          return true;
      }

      return false;
    }
  }
}
