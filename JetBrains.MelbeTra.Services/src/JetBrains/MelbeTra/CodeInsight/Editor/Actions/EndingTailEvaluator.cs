/*
 * Maps completion tail kinds to text patterns, where "|" marks the caret position.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.ExpectedTypes;
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;	

  public sealed class EndingTailEvaluator
  {
    private EndingTailEvaluator() {
    }
    
    /// <summary>
    /// For example, RightParenthesisWithSemicolon gives ");|", and ParenthesesAndLeaveCaretWithin
    /// gives "(|)" with the caret between the parentheses. Kinds not listed give an empty string.
    /// </summary>
    public static string EvaluateTail(TailType tailType) {
      switch (tailType) {
        case TailType.None: return "|";
        case TailType.Comma: return ", |";
        case TailType.Space: return " |";
        case TailType.Colon: return ":|";
        case TailType.ColonWithSpaces: return " : |";
        case TailType.RightBrace: return "}|";
        case TailType.RightBracket : return "]|";
        case TailType.RightParenthesis: return ")|";
        case TailType.RightParenthesisWithSemicolon: return ");|";
        case TailType.Semicolon: return ";|";
        case TailType.Parentheses: return "()|";
        case TailType.ParenthesesAndLeaveCaretWithin: return "(|)";
        default: return "";
      }
    }

    public static string EvaluateTail(CodeCompletionContext codeCompletionContext) {
      return EvaluateTail(codeCompletionContext, null);
    }

    /// <summary>
    /// Takes the types expected at the completed reference, keeps those whose constraint accepts
    /// the given type (all of them when the type is null), and turns their common tail into text.
    /// </summary>
    public static string EvaluateTail(CodeCompletionContext codeCompletionContext, IType type) {
      IExpression expression = codeCompletionContext.Reference.GetElement() as IExpression;
      ExpectedType[] ExpectedTypes = ExpectedTypesUtil.GetExpectedTypes(expression);
      
      System.Collections.ArrayList list = new System.Collections.ArrayList();
      foreach (ExpectedType et in ExpectedTypes) {
        if (type == null || et.Constraint.IsAccepted(type)) {
          list.Add(et);
        }
      }
      
      TailType commonTailType = ExpectedTypesUtil.GetCommonTailType((ExpectedType[]) list.ToArray(typeof(ExpectedType)));
      return EvaluateTail(commonTailType);
    }
  }
}
