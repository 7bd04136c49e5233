/*
 * Reports a ++ or -- operator declaration whose return type is not the containing type,
 * highlighting the declared return type. FixOperatorTypeFix is offered when it reports itself
 * available; this is checked once, on the first QuickFixes read, and cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectIncrementDecrementOperatorTypeError : Error
  {
    private const string MESSAGE = "The return type for ++ or -- operator must be the containing type";

    private readonly JetBrains.MelbeTra.Psi.ISignOperatorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectIncrementDecrementOperatorTypeError(JetBrains.MelbeTra.Psi.ISignOperatorDeclaration declaration)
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
      // Casts the tree node to ISignOperatorDeclarationNode and uses its TypeUsage, so only the
      // return type is marked. The binary-operator parameter error marks ParameterDeclarationsList
      // instead.
      get { return ((JetBrains.MelbeTra.Psi.ISignOperatorDeclarationNode) Declaration.ToTreeNode()).TypeUsage.GetRange(); }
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
        // An empty array is cached as well, so availability is not rechecked later.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.FixOperatorTypeFix(Declaration);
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
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
