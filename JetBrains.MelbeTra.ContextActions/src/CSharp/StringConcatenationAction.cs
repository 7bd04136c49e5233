/*
 * Rewrites a string concatenation such as "Name: " + name + "!" into string.Format("Name: {0}!",
 * name). The outermost string-typed addition around the selection is flattened into its operands
 * from left to right. String literals are merged into the format text, and every other operand
 * becomes a numbered placeholder and argument. When the concatenation is the only argument of a
 * call that StringConcatenationPredefined maps to a formatting overload, such as
 * Console.WriteLine, the call itself is rebound to that overload and given the format arguments
 * instead of being wrapped in string.Format.
 */
using System;
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class StringConcatenationAction : OneItemContextActionBase
  {
    /// <summary>
    /// Shared by every instance of the action.
    /// </summary>
    static StringRepresentationConverter ourConverter = new StringRepresentationConverter();

    public override string Text
    {
      get
      {
        return "Use format string";
      }
    }

    public StringConcatenationAction(ICSharpContextActionDataProvider provider) : base(provider) { }

    /// <summary>
    /// Climbs from the selected element through every enclosing additive expression to the
    /// outermost one, which is returned only when its type is string.
    /// </summary>
    private IAdditiveExpression GetBiggestExpression()
    {
      IElement expression = (IElement) SelectedElement;
      if (expression == null) return null;
      IAdditiveExpression additiveExpression = (IAdditiveExpression)
        expression.GetContainingElement(typeof (IAdditiveExpression), true);
      if (additiveExpression == null) return null;
      IAdditiveExpression top;
      do
      {
        top=additiveExpression;
        additiveExpression=(IAdditiveExpression)top.GetContainingElement(typeof(IAdditiveExpression), false);
      } while (additiveExpression != null);

      if (top.Type() == PsiManager.Predefined.Type.String)
        return top;
      return null;
    }

    /// <summary>
    /// Appends operands to list in left-to-right order and returns whether the subtree holds a
    /// string literal. A non-string expression, even an addition such as (1 + 2), is added whole,
    /// while a string addition is split into both sides. Example: for ("Name: " + name) + 1 the
    /// list becomes "Name: ", name, 1 and the result is true.
    /// </summary>
    private bool BuildAdditionList(IExpression expr, ArrayList list)
    {
      if (!expr.Type().Equals(PsiManager.Predefined.Type.String))
      {
        list.Add(expr);
      }
      else
      {
        if (expr is ILiteralExpression)
        {
          list.Add(expr);
          return true;
        }
        else if (expr is IAdditiveExpression)
        {
          IAdditiveExpression additiveExpression = (IAdditiveExpression) expr;
          bool leftIsLiteral = BuildAdditionList(additiveExpression.LeftOperand, list);
          bool rightIsLiteral = BuildAdditionList(additiveExpression.RightOperand, list);
          if (!leftIsLiteral)
            return rightIsLiteral;
          return true;
        }
        else
        {
          list.Add(expr);
          return false;
        }
      }
      return false;
    }

    protected override bool IsAvailableInternal()
    {
      IAdditiveExpression rootExpression = GetBiggestExpression();
      if (rootExpression == null) return false;

      ArrayList expressionList = new ArrayList();
      // Without any string literal there is nothing to merge into a format string.
      if (! BuildAdditionList(rootExpression, expressionList)) return false;

      IDeclaredType stringType = PsiManager.Predefined.Type.String;
      // Returns true at the first element that is not a string literal, so the action is offered
      // only when string literals are mixed with at least one other operand.
      foreach (IExpression expression in expressionList)
      {
        if (expression is ILiteralExpression)
        {
          ILiteralExpression literalExpression = (ILiteralExpression) expression;
          if (literalExpression.Type().Equals(stringType))
            continue;
          return true;
        }
        return true;
      }
      return false;
    }

    protected override void ExecuteInternal()
    {
      ArrayList list = new ArrayList();
      IAdditiveExpression rootExpression = GetBiggestExpression();
      BuildAdditionList(rootExpression, list);
      bool useDoubleQuote = true;
      bool allowVerbatimStyle = false; 
      // Picks the quoting of the merged literal: verbatim only if some literal is verbatim and no
      // regular literal uses escape sequences, otherwise regular.
      foreach (IExpression expression in list)
      {
        if (expression is ILiteralExpression)
        {
          ILiteralExpressionNode node = (ILiteralExpressionNode) expression.ToTreeNode();
          string s = node.GetText();
          if (ourConverter.GetStringType(s) == StringType.VERBATIM)
            allowVerbatimStyle = true;
          else
            useDoubleQuote = useDoubleQuote && ! ourConverter.UsesEscapeSequences(s);
        }
      }

      StringType quote = useDoubleQuote && allowVerbatimStyle ? StringType.VERBATIM : StringType.REGULAR;
      StringBuilder formatBuilder= new StringBuilder();
      StringBuilder expressionBuilder=new StringBuilder("string.Format($0");
      // An invocation is found only when the whole concatenation is the value of one of its
      // arguments.
      IInvocationExpression invocation = InvocationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(rootExpression));
      IMethod reformatMethod = null;
      IReferenceExpression expr = null;
      if (invocation != null)
      {
        expr = invocation.InvokedExpression as IReferenceExpression;
        if (expr != null)
        {
          IMethod declaredMethod = expr.Reference.Resolve() as IMethod;
          reformatMethod = StringConcatenationPredefined.GetInstance(Solution).GetFormattingMethod(declaredMethod);
        }
      }
      
      ArrayList argumentList = new ArrayList();
      int formatCounter = 0;
      foreach (IExpression expression in list)
      {
        if (expression is ILiteralExpression && expression.Type()==PsiManager.Predefined.Type.String)
        {
          ILiteralExpressionNode node = (ILiteralExpressionNode) expression.ToTreeNode();
          string s = node.GetText();
          ourConverter.ConcatinateAndDeQuote(ourConverter.DecodeFormat(s), formatBuilder, quote);
        }
        else
        {
          argumentList.Add(expression);
          // Template placeholders start at $1 because $0 is the quoted format string, inserted at
          // the front of argumentList below; the nth non-literal operand, counting from 0, gets
          // "{n}" in the format text.
          expressionBuilder.AppendFormat(",${0}", formatCounter+1);
          formatBuilder.AppendFormat("{{{0}}}",formatCounter);
          formatCounter++;
        }
      }
      expressionBuilder.Append(")");
      argumentList.Insert(0,ourConverter.Quote(formatBuilder.ToString(), quote));
      IInvocationExpression replacement = (IInvocationExpression)
      PsiManager.ElementFactory.CreateExpression(expressionBuilder.ToString(), argumentList.ToArray());
      // Without a known formatting overload, or when the call has other arguments, the
      // concatenation is replaced in place by the string.Format call.
      if (reformatMethod == null || invocation.Arguments.Length != 1)
      {
        rootExpression.ReplaceBy(replacement);
      }
      else
      {
        // The call's arguments are replaced by the format string and values of the built
        // string.Format call, and its reference is rebound, so Console.WriteLine("x=" + x) becomes
        // Console.WriteLine("x={0}", x).
        foreach(IArgument argument in invocation.Arguments)
          invocation.RemoveArgument(argument);
        IArgument lastArgument = null;
        foreach (IArgument argument in replacement.Arguments)
          lastArgument = invocation.AddArgumentAfter(argument, lastArgument);

        expr.Reference.BindTo(reformatMethod);
      }
    }

  }
}
