/*
 * Reports an assignment whose source type cannot be converted to its target type. Both types come
 * from the caller, and their long presentable names fill the tooltip at construction. The
 * highlight spans the whole assignment expression. Three assignment fixes are tried on the first
 * QuickFixes read, and the available ones are cached in order.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectAssignmentTypeError : Error
  {
    private const string MESSAGE = "Cannot convert source type '{0}' to target type '{1}'";

    /// <summary>
    /// Holds the whole assignment, which is both the source of the highlight range and the input to
    /// every quick fix below.
    /// </summary>
    private readonly JetBrains.MelbeTra.Psi.IAssignmentExpression myExpression;
    private readonly JetBrains.MelbeTra.Psi.IType mySourceType;
    private readonly JetBrains.MelbeTra.Psi.IType myTargetType;
    private readonly string myMessage;

    public IncorrectAssignmentTypeError(JetBrains.MelbeTra.Psi.IAssignmentExpression expression, JetBrains.MelbeTra.Psi.IType sourceType, JetBrains.MelbeTra.Psi.IType targetType)
    {
      myExpression = expression;
      mySourceType = sourceType;
      myTargetType = targetType;

      // SourceType fills the first placeholder and TargetType the second. With long names 'object'
      // and 'string', the tooltip reads "Cannot convert source type 'object' to target type
      // 'string'".
      myMessage = string.Format(MESSAGE, SourceType.GetLongPresentableName(), TargetType.GetLongPresentableName());
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override JetBrains.MelbeTra.Util.TextRange OriginalRange
    {
      get { return Expression.ToTreeNode().GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IAssignmentExpression Expression
    {
      get { return myExpression; }
    }

    public JetBrains.MelbeTra.Psi.IType SourceType
    {
      get { return mySourceType; }
    }

    public JetBrains.MelbeTra.Psi.IType TargetType
    {
      get { return myTargetType; }
    }


    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // CastInAssignmentFix, SafeCastInAssignmentFix and ChangeTypeInAssignmentFix each enter
        // the array only if available when first checked. The array, possibly empty, is then
        // reused.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.CastInAssignmentFix(Expression);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.SafeCastInAssignmentFix(Expression);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeTypeInAssignmentFix(Expression);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          myQuickFixes = (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[]) quickFixes.ToArray(typeof (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
