/*
 * Declares an unresolved, unqualified lowercase name as a local variable. GetAnchor picks the
 * enclosing block that holds the most usages. ExecuteEx writes `object name;` before the statement
 * from which all those usages can see it. Then it starts the type template with types guessed from
 * usages in that block.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using ExpectedTypes = JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreateLocalVarFromUsageFix : CreateVariableFixBase
  {
    public CreateLocalVarFromUsageFix(IReference reference) : base(reference as IQualifiableReference)
    {
    }

    public override string Text
    {
      get
      {
        return GetText(PsiMessages.GetLocalVariable(), false);
      }
    }

    protected override bool IsAvailableEx()
    {
      // Qualified names such as `a.b` are excluded, since the qualifier cannot refer to a local.
      return base.IsAvailableEx() && !StartsWithUpperCase() && ReferenceExpression.QualifierExpression == null && GetAnchor() != null;
    }

    protected override ICollection AffectedElements()
    {
      // Only the reference expression is treated as changed.
      return new IElement[] { ReferenceExpression };
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = FixBase.GetElementFactory(ReferenceExpression);

      IBlock anchor = GetAnchor();
      editor = FixBase.GetEditor(anchor);
      StringBuilder sb = new StringBuilder(OBJECT);

      ExpectedTypes.IExpectedTypeConstraint constraint = VariableTypeConstraint(anchor);

      CodeInsightUtil.Assert(constraint != null);
      sb.Append(' ');
      sb.Append(Reference.GetName());
      sb.Append(';');
      
      // The declaration goes before the statement found from every usage in the anchor block, so
      // each usage comes after it.
      IDeclarationStatement declStat = (IDeclarationStatement)ExpressionUtil.InsertStatementBefore(factory.CreateStatement(sb.ToString()),
        ExpressionUtil.GetStatementToBeVisibleFromAll(CollectUsages(anchor)));

      CodeFormatter.Format(declStat.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
      ExecuteTemplate(editor, constraint, ((ILocalVariableDeclarationNode)declStat.VariableDeclarations[0].ToTreeNode()).TypeUsage);
    }

    /// <summary>
    /// Walks from the innermost block outward, skipping switch statement blocks. The strict `&lt;`
    /// keeps the inner block on ties: if the inner block has 2 usages and the outer one has 2, the
    /// inner wins; if the outer has 3, it wins. Returns null when there is no enclosing block.
    /// </summary>
    IBlock GetAnchor()
    {
      IExpression[] best = null;
      IBlock bestBlock = null;

      for (IBlock block = (IBlock) ReferenceExpression.GetContainingElement(typeof (IBlock), false);
        block != null;
        block = (IBlock) block.GetContainingElement(typeof (IBlock), false))
      {
        if (SwitchStatementNavigator.GetByBlock(block) == null)
        {
          IExpression[] usages = CollectUsages(block);

          if (best == null || best.Length < usages.Length)
          {
            best = usages;
            bestBlock = block;
          }
        }
      }
      return bestBlock;
    }
  }
}
