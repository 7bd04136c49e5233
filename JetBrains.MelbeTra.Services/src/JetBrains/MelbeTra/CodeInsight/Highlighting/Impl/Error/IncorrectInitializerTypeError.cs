/*
 * Reports an initializer whose source type cannot be converted to the declared target type. The
 * highlight is the declaration range supplied by the caller, while the quick fixes work on the
 * initializer expression itself, so the marked span and the edited code can differ. Three
 * initializer fixes are tried in order on the first QuickFixes read, and the available ones are
 * cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectInitializerTypeError : Error
  {
    private const string MESSAGE = "Cannot convert source type '{0}' to target type '{1}'";

    /// <summary>
    /// The initializer expression. It is not used for the range; it is only passed to each quick
    /// fix.
    /// </summary>
    private readonly JetBrains.MelbeTra.Psi.IExpression myExpression;
    /// <summary>
    /// Computed by the caller and returned unchanged from OriginalRange.
    /// </summary>
    private readonly JetBrains.MelbeTra.Util.TextRange myDeclarationRange;
    private readonly JetBrains.MelbeTra.Psi.IType mySourceType;
    private readonly JetBrains.MelbeTra.Psi.IType myTargetType;
    private readonly string myMessage;

    public IncorrectInitializerTypeError(JetBrains.MelbeTra.Psi.IExpression expression, JetBrains.MelbeTra.Util.TextRange declarationRange, JetBrains.MelbeTra.Psi.IType sourceType,
                                         JetBrains.MelbeTra.Psi.IType targetType)
    {
      myExpression = expression;
      myDeclarationRange = declarationRange;
      mySourceType = sourceType;
      myTargetType = targetType;

      // Source and target types come from the caller, not from Expression. The message text is
      // identical to that of the assignment type errors.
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
      // Unlike the assignment errors, this range is not read from a tree node.
      get { return DeclarationRange; }
    }

    public JetBrains.MelbeTra.Psi.IExpression Expression
    {
      get { return myExpression; }
    }

    public JetBrains.MelbeTra.Util.TextRange DeclarationRange
    {
      get { return myDeclarationRange; }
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
        // CastInInitializerFix, SafeCastInInitializerFix and ChangeTypeInInitializerFix enter the
        // array in this order when available. The result, possibly empty, is cached for later
        // reads.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.CastInInitializerFix(Expression);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.SafeCastInInitializerFix(Expression);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeTypeInInitializerFix(Expression);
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
