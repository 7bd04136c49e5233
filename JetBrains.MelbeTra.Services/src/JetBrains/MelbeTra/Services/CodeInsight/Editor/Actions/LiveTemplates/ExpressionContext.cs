/*
 * Context handed to macro evaluation. It pairs the offset of the expression being evaluated and
 * the template result with an outer template context. Solution, Editor and StartOffset pass
 * straight through to that outer context, so setting StartOffset here changes it there as well.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class ExpressionContext : IExpressionContext, ITemplateContext
  {
    private ITemplateContext myTemplateContext;
    private int myExpressionOffset;
    private ITemplateResult myTemplateResult;

    public ExpressionContext(ITemplateContext templateContext, int expressionOffset, ITemplateResult templateResult)
    {
      myExpressionOffset = expressionOffset;
      myTemplateContext = templateContext;
      myTemplateResult = templateResult;
    }

    public ITemplateResult TemplateResult
    {
      get { return myTemplateResult; }
    }

    public int ExpressionOffset
    {
      get { return myExpressionOffset; }
    }

    public ISolution Solution
    {
      get { return myTemplateContext.Solution; }
    }

    public IEditor Editor
    {
      get { return myTemplateContext.Editor; }
    }

    public int StartOffset
    {
      get { return myTemplateContext.StartOffset; }
      set { myTemplateContext.StartOffset = value; }
    }
  }
}
