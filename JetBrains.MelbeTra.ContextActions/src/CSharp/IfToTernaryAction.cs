/*
 * Offers to rewrite an if statement as one statement built around the conditional operator, and
 * performs that rewrite. The caret must sit between the start of the if and its opening
 * parenthesis, or between the end of the then branch and the start of the else branch. Each branch
 * is unwrapped from single-statement blocks, and the condition and branches go through an ordered
 * list of case objects. The first case whose IsAvailable accepts them builds the replacement in
 * Do, and ExecuteInternal repeats that lookup, swaps the if for the result and reformats it.
 */
using System;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.ControlFlow2;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class IfToTernaryAction : OneItemContextActionBase
  {
    public IfToTernaryAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
    }

    /// <summary>
    /// IsAvailableInternal, ExecuteInternal and ControlFlowReturnCase all query the selected if
    /// again through this method instead of keeping a reference to it.
    /// </summary>
    private IIfStatement FindIfStatement()
    {
      return (IIfStatement) GetSelectedElement(typeof (IIfStatement));
    }

    protected override bool IsAvailableInternal()
    {
      IIfStatement ifStatement = FindIfStatement();
      if (ifStatement == null)
        return false;

      IIfStatementNode node = (IIfStatementNode) ifStatement.ToTreeNode();
      if (ifStatement.Then == null || ifStatement.Condition == null)
        return false;

      // Without an opening parenthesis there is no end offset for the keyword range below, so the
      // action is withheld.
      if (node.LPar == null)
        return false;
      
      // Spans from the if keyword to the parenthesis: for 'if (x)' starting at offset 10, the
      // range runs from 10 to 13.
      TextRange startRange =
        new TextRange(ifStatement.GetTreeStartOffset(), node.LPar.GetTreeStartOffset());
      // Stays TextRange.InvalidRange unless both an else keyword and an else branch exist.
      TextRange elseRange = TextRange.InvalidRange;
      
      // The gap runs from the end of the then branch to the start of the else branch, so it covers
      // the else keyword and the whitespace around it.
      if (node.ElseKeyword != null && ifStatement.Else != null)
        elseRange = new TextRange(ifStatement.Then.GetTreeTextRange().EndOffset, ifStatement.Else != null ? ifStatement.Else.GetTreeStartOffset() : node.ElseKeyword.GetTreeTextRange().EndOffset);
      
      if(!startRange.Contains(TreeOffset) && !elseRange.Contains(TreeOffset))
        return false;

      // A braced branch counts only if it holds exactly one statement, otherwise it becomes null.
      // A null else, from a missing else or a multi-statement block, is accepted only by
      // ControlFlowReturnCase.
      IStatement then = GetNonBlockStatement(ifStatement.Then);
      IStatement @else = GetNonBlockStatement(ifStatement.Else);
      if (then == null) return false;

      return FindCase(ifStatement.Condition, then, @else) != null;
    }

    /// <summary>
    /// One supported pattern: IsAvailable tests whether the unwrapped branches fit, and Do builds
    /// the statement that replaces the whole if.
    /// </summary>
    interface ICase
    {
      bool IsAvailable(IfToTernaryAction instance, IExpression condition, IStatement then, IStatement @else);
      IStatement Do(IfToTernaryAction instance, IExpression condition, IStatement then, IStatement @else);
    }

    /// <summary>
    /// Handles 'if (c) return a; else return b;'. A return without a value makes GetExpression
    /// null, which rejects the case.
    /// </summary>
    class ReturnCase : ICase
    {
      static IExpression GetExpression(IStatement st)
      {
        IReturnStatement ret = st as IReturnStatement;
        if (ret == null) return null;
        return ret.Value;
      }

      public bool IsAvailable(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        return GetExpression(then) != null && GetExpression(@else) != null;
      }

      public IStatement Do(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        // Parentheses are stripped before the three parts fill $0, $1 and $2, so 'if ((x > 0))
        // return (1); else return 2;' gives 'return x > 0 ? 1 : 2;'.
        return condition.GetManager().ElementFactory.CreateStatement
          ("return $0 ? $1 : $2;",
           DeParenthize(condition),
           DeParenthize(GetExpression(then)),
           DeParenthize(GetExpression(@else)));
      }
    }

    /// <summary>
    /// Handles an if with no else whose then branch returns a value, pairing it with the return
    /// that control flow reaches next: 'if (c) return a; return b;' becomes 'return c ? a : b;'.
    /// </summary>
    class ControlFlowReturnCase : ICase
    {
      static ReturnCase ourReturnCase = new ReturnCase();

      static IExpression GetExpression(IStatement st)
      {
        IReturnStatement ret = st as IReturnStatement;
        if (ret == null) return null;
        return ret.Value;
      }

      /// <summary>
      /// Walks the normal exits of the if's control-flow node, and each exit landing in an
      /// expression inside a return other than the then branch is a candidate. Two different
      /// candidates give null, and singleIn records whether the target element had exactly one
      /// entry.
      /// </summary>
      IReturnStatement FindReturnStatement(IfToTernaryAction instance, IExpression condition, IStatement then,
                                           out bool singleIn)
      {
        singleIn = false;
        IIfStatement ifStmt = instance.FindIfStatement();
        if (BlockNavigator.GetByStatement(ifStmt) == null)
          return null;

        ICSharpControlFlowStatement cfStart =
          instance.FindControlFlowStatement(ifStmt);

        if (cfStart == null)
          return null;

        IStatement potentialMatch = null;
        foreach (IControlFlowRib rib in cfStart.Exits)
        {
          ICSharpControlFlowRib csRib = rib as ICSharpControlFlowRib;
          if (csRib == null || csRib.Target == null || csRib.Type != CSharpControlFlowRibType.Normal) continue;

          ICSharpControlFlowElement element = csRib.Target;

          IExpression expr = element.SourceElement as IExpression;
          IReturnStatement returnStatement = expr != null ? expr.GetContainingStatement() as IReturnStatement : null;
          if (returnStatement == null || returnStatement == then) continue;

          // The same return reached by several exits is accepted, but a second, different return
          // makes the pairing ambiguous.
          if (potentialMatch != null && potentialMatch != returnStatement) return null;

          potentialMatch = returnStatement;
          singleIn = element.Entries.Count == 1;
        }
        return potentialMatch as IReturnStatement;
      }

      public bool IsAvailable(IfToTernaryAction instance, IExpression condition, IStatement then, IStatement @else)
      {
        if (@else != null || GetExpression(then) == null)
          return false;

        bool singleIn;
        // The found return stands in for the missing else, so ReturnCase's check and template can
        // be reused.
        @else = FindReturnStatement(instance, condition, then, out singleIn);
        if (@else == null)
          return false;

        return ourReturnCase.IsAvailable(instance, condition, then, @else);
      }

      public IStatement Do(IfToTernaryAction instance, IExpression condition, IStatement then, IStatement @else)
      {
        bool singleIn;
        @else = FindReturnStatement(instance, condition, then, out singleIn);
        IStatement result = ourReturnCase.Do(instance, condition, then, @else);
        // With a single entry, the if's exit is the only path into that return, so it is removed
        // once its value lives in the new statement. Otherwise it stays for the other paths.
        if (singleIn)
          BlockNavigator.GetByStatement(@else).RemoveStatement(@else);

        return result;
      }
    }

    /// <summary>
    /// Handles two throw branches and produces 'throw c ? a : b;'.
    /// </summary>
    class ThrowCase : ICase
    {
      static IExpression GetExpression(IStatement st)
      {
        IThrowStatement thr = st as IThrowStatement;
        if (thr == null) return null;
        return thr.Exception;
      }

      public bool IsAvailable(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        return GetExpression(then) != null && GetExpression(@else) != null;
      }

      public IStatement Do(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        return condition.GetManager().ElementFactory.CreateStatement
          ("throw $0 ? $1 : $2;",
           DeParenthize(condition),
           DeParenthize(GetExpression(then)),
           DeParenthize(GetExpression(@else)));
      }
    }

    /// <summary>
    /// Handles two yield statements, reading each one's Expression, and produces 'yield return c ?
    /// a : b;'.
    /// </summary>
    class YieldReturnCase : ICase
    {
      static IExpression GetExpression(IStatement st)
      {
        IYieldStatement yield = st as IYieldStatement;
        if (yield == null) return null;
        return yield.Expression;
      }

      public bool IsAvailable(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        return GetExpression(then) != null && GetExpression(@else) != null;
      }

      public IStatement Do(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        return condition.GetManager().ElementFactory.CreateStatement
          ("yield return $0 ? $1 : $2;",
           DeParenthize(condition),
           DeParenthize(GetExpression(then)),
           DeParenthize(GetExpression(@else)));
      }
    }

    /// <summary>
    /// Handles two assignments to one target with one operator: 'if (c) x += 1; else x += 2;'
    /// becomes 'x += c ? 1 : 2;'.
    /// </summary>
    class VariableAssignmentCase : ICase
    {
      static IAssignmentExpression GetExpression(IStatement st)
      {
        IExpressionStatement estmt = st as IExpressionStatement;
        if (estmt == null) return null;
        return estmt.Expression as IAssignmentExpression;
      }

      public bool IsAvailable(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        var thenExpr = GetExpression(then);
        var elseExpr = GetExpression(@else);
        // Targets must be equivalent per CodeInsightUtil.AreExpressionsEquivalent and the
        // assignment types equal, so 'x = 1' paired with 'x += 2' is refused.
        return thenExpr != null && elseExpr != null && 
          CodeInsightUtil.AreExpressionsEquivalent(thenExpr.Dest, elseExpr.Dest) &&
          thenExpr.AssignmentType == elseExpr.AssignmentType;
      }

      public IStatement Do(IfToTernaryAction instance,
        IExpression condition, IStatement then, IStatement @else)
      {
        IAssignmentExpression thenExpr = GetExpression(then);
        IAssignmentExpressionNode thenNode = (IAssignmentExpressionNode) thenExpr.ToTreeNode();
        IAssignmentExpression elseExpr = GetExpression(@else);

        // Target and operator text come from the then branch, which IsAvailable has matched
        // against the else. The target keeps its parentheses; only the condition and the two
        // sources are stripped.
        return condition.GetManager().ElementFactory.CreateStatement("$0 $1 $2 ? $3 : $4;",
          thenExpr.Dest, thenNode.Operator.GetText(), DeParenthize(condition),
          DeParenthize(thenExpr.Source), DeParenthize(elseExpr.Source));
      }
    }

    /// <summary>
    /// FindCase returns the first match, so the order decides, and ControlFlowReturnCase, which
    /// looks past the if, is tried last.
    /// </summary>
    static readonly ICase[] ourCases = new ICase[]
      { new ReturnCase(), new ThrowCase(), new YieldReturnCase(), new VariableAssignmentCase(), new ControlFlowReturnCase() };

    ICase FindCase(IExpression condition, IStatement then, IStatement @else)
    {
      foreach (ICase c in ourCases)
        if (c.IsAvailable(this, condition, then, @else)) return c;
      return null;
    }

    /// <summary>
    /// Relies on IsAvailableInternal having accepted the same selection, so that FindCase yields a
    /// case here.
    /// </summary>
    protected override void ExecuteInternal()
    {
      IIfStatement ifStatement = FindIfStatement();
      IStatement then = GetNonBlockStatement(ifStatement.Then);
      IStatement @else = GetNonBlockStatement(ifStatement.Else);
      IStatement replacement = FindCase
        (ifStatement.Condition, then, @else).Do(this, ifStatement.Condition, then, @else);

      FormatWithDefaultProfile(ifStatement.ReplaceBy(replacement));
    }

    public override string Text
    {
      get { return "Convert to conditional operator"; }
    }

    /// <summary>
    /// Peels nested braces while each level holds exactly one statement: '{ { return x; } }' yields
    /// 'return x;', while an empty or two-statement block yields null. Null input passes through
    /// unchanged.
    /// </summary>
    static IStatement GetNonBlockStatement(IStatement statement)
    {
      while (statement is IBlock)
      {
        IBlock block = (IBlock) statement;
        if (block.Statements.Length != 1) return null;
        statement = block.Statements[0];
      }
      return statement;
    }

    /// <summary>
    /// Strips any depth of enclosing parentheses recursively, so '((a))' becomes 'a'.
    /// </summary>
    static IExpression DeParenthize(IExpression expression)
    {
      if (expression is IParenthesizedExpression)
        return DeParenthize(((IParenthesizedExpression) expression).Expression);
      return expression;
    }
  }
}
