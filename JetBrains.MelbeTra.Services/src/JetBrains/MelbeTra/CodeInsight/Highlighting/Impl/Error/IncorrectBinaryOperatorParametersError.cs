/*
 * Reports a binary sign-operator declaration in which neither parameter is of the containing type,
 * highlighting its parameter declaration list. The declaration's tree node is cast to
 * ISignOperatorDeclarationNode to reach that list. FixOperatorParamTypeFix is offered when
 * available; this is computed once, on first request.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectBinaryOperatorParametersError : Error
  {
    private const string MESSAGE = "One of the parameters of a binary operator must be of the containing type";

    private readonly JetBrains.MelbeTra.Psi.ISignOperatorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectBinaryOperatorParametersError(JetBrains.MelbeTra.Psi.ISignOperatorDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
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
      // Throws InvalidCastException if the tree node is not an ISignOperatorDeclarationNode. The
      // range covers only the parameter list, not the operator name or body.
      get { return ((JetBrains.MelbeTra.Psi.ISignOperatorDeclarationNode) Declaration.ToTreeNode()).ParameterDeclarationsList.GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.ISignOperatorDeclaration Declaration
    {
      get { return myDeclaration; }
    }


    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // An empty result is cached too, so availability is not rechecked on later reads.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.FixOperatorParamTypeFix(Declaration);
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
      // Uses ERROR rather than the ERROR_UNDERLINED type used by the argument and assignment
      // errors.
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
