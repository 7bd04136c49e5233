/*
 * Offers to split an if statement whose condition is a chain of && operators, when the statement
 * has no else branch and the caret sits on one of those && signs. IsAvailableInternal finds the
 * enclosing if and asks IsCursorAtAndSign whether the caret is on a sign. ExecuteInternal flattens
 * the condition with BuildAndList and writes a statement template with numbered placeholders. The
 * element factory builds a nested if from that template, and it replaces the original.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  using System;
  using System.Collections;
  using System.Text;

  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.CSharp;

  using JetBrains.MelbeTra.Util;

  [CSharpContextAction]
  public class IfAndSplitAction : OneItemContextActionBase
  {
    public IfAndSplitAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
    }

    /// <summary>
    /// Flattens an &amp;&amp; tree left to right, so (a &amp;&amp; b) &amp;&amp; c yields [a, b,
    /// c]; a parenthesized &amp;&amp; stays one conjunct, since only IConditionalAndExpression is
    /// descended, and null operands are dropped.
    /// </summary>
    private void BuildAndList( IExpression expr, ArrayList list )
    {
      if (expr is IConditionalAndExpression)
      {
        IConditionalAndExpression andExpr = (IConditionalAndExpression) expr;
        BuildAndList( andExpr.LeftOperand, list );
        BuildAndList( andExpr.RightOperand, list );
      }
      else if (expr != null)
      {
        // build &&-List
        list.Add( expr );
      }
    }

    /// <summary>
    /// Descends only into an operand that is itself an &amp;&amp; node containing the offset, and
    /// is true once the offset lies in some operation sign; for a &amp;&amp; (b &amp;&amp; c) with
    /// the caret on the inner sign the right operand is parenthesized, so the result is false.
    /// </summary>
    private bool IsCursorAtAndSign( IConditionalAndExpressionNode expr, TextRange offset )
    {
      if (expr == null) 
        return false;
      if (expr.LeftOperandNode == null || expr.RightOperandNode == null)
        return false;

      // operation node..
      if (expr.OperationSign != null)
      {
        if (expr.OperationSign.GetTreeTextRange().Contains(offset))
          return true;
      }

      if (expr.LeftOperandNode is IConditionalAndExpressionNode)
      {
        if (expr.LeftOperandNode.GetTreeTextRange().Contains(offset))
        {
          return IsCursorAtAndSign( (IConditionalAndExpressionNode)
            expr.LeftOperandNode, offset );
        }
      }

      if (expr.RightOperandNode is IConditionalAndExpressionNode)
      {
        if (expr.RightOperandNode.GetTreeTextRange().Contains(offset))
        {
          return IsCursorAtAndSign( (IConditionalAndExpressionNode)
            expr.RightOperandNode, offset );
        }
      }

      return false;
    }

    protected override bool IsAvailableInternal()
    {
      IIfStatement ifstmt = GetIfStatement();
      if (ifstmt == null ||
        !(ifstmt.Condition is IConditionalAndExpression))
        return false;

      if (ifstmt.Else != null)
        return false; // don't try to split away if than else matches if's

      IConditionalAndExpressionNode cond = (IConditionalAndExpressionNode)
        ifstmt.Condition.ToTreeNode();
      if (cond == null)
        return false; // to be safe!

      // do nothing if mouse is not somewhere on the '&' sign(s)
      return IsCursorAtAndSign( cond, TreeOffset );
    }

    private IIfStatement GetIfStatement()
    {
      return (IIfStatement) 
        GetSelectedElement( typeof(IIfStatement) );
    }

    public override string Text
    {
      get {
        return "Split into 2 if's";
      }
    }

    /// <summary>
    /// Strips any depth of parentheses, so ((x)) becomes x before it goes into the template.
    /// </summary>
    private IExpression DeParenthize( IExpression ex )
    {
      if (ex is IParenthesizedExpression )
        return DeParenthize(((IParenthesizedExpression) ex).Expression);
      return ex;
    }

    protected override void ExecuteInternal()
    {
      IIfStatement outerif = GetIfStatement();
      Logger.Assert( outerif != null, "No If statement found" );

      IConditionalAndExpression andExpr = (IConditionalAndExpression)
        outerif.Condition;
      ArrayList expressions = new ArrayList();
      BuildAndList( andExpr, expressions );
      
      // build new if expression...
      StringBuilder builder = new StringBuilder("if (");

      // Each $n placeholder is appended together with one entry in args, so num and args stay in
      // the same order.
      int num = 0;
      bool insertedInnerIf = false;
      bool firstConjunction = true;
      bool thenIsBlock = outerif.Then is IBlock;

      ArrayList args = new ArrayList();
      foreach (IExpression ex in expressions)
      {
        // relevant for if mouse set on this statement only!
        TextRange r = ex.GetTreeTextRange();

        // The first conjunct not left of the caret opens the inner if: for if (a && b && c) X;
        // with the caret on the second &&, the template becomes if ($0 && $1) if ($2) $3 with args
        // a, b, c, X; resetting firstConjunction keeps the inner condition from starting with &&.
        if (!r.IsLeftTo(TreeOffset.StartOffset) && !insertedInnerIf)
        {
          builder.Append(") ");
          // With a block then branch, the outer if gets braces around the inner if, which are
          // closed after the old block.
          if (thenIsBlock) builder.Append(" { ");

          builder.Append("if (");
          insertedInnerIf = true;
          firstConjunction = true;
        }

        // insert && statement
        if (!firstConjunction) builder.Append(" && ");
        firstConjunction = false;

        builder.AppendFormat("${0}", num++);
        args.Add( DeParenthize(ex) );
      }
      // outer then block
      builder.Append(") ");

      // append old then block
      if (outerif.Then != null)
      {
        // A null then branch adds no placeholder, so placeholders and args stay equal in count.
        builder.AppendFormat("${0}", num++ );
        args.Add( outerif.Then );
      }

      if (thenIsBlock) builder.Append(" } ");

      ICSharpElementFactory factory = PsiManager.GetInstance(Solution).ElementFactory;
      IIfStatement newStmt = (IIfStatement) factory.CreateStatement( 
        builder.ToString(), args.ToArray() );

      FormatWithDefaultProfile( outerif.ReplaceBy(newStmt) );
    }

  }
}
