/*
 * Reports a call whose argument count differs from the parameter count of the invoked member. The
 * constructor resolves the reference once to find the invocable, then bakes its kind, the
 * reference name and both counts into the tooltip. The highlight range comes from
 * ErrorUtil.RangeByInvocation. Two candidate fixes are tried in turn when QuickFixes is first
 * read, and the available ones are cached.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectArgumentNumberError : Error
  {
    private const string MESSAGE = "{0} '{1}' has {2} parameter(s) but is invoked with {3} argument(s)";

    private readonly IReference myReference;
    private readonly int myParameterNumber;
    private readonly int myArgumentNumber;
    private readonly string myMessage;

    public IncorrectArgumentNumberError(IReference reference, int parameterNumber, int argumentNumber)
    {
      myReference = reference;
      myParameterNumber = parameterNumber;
      myArgumentNumber = argumentNumber;

      // Reference must already be assigned, since Reference.Resolve() reads it here.
      // MiscUtil.GetInvocable turns the resolved element into an IInvocable, and only its kind
      // text is used.
      IInvocable invocable = MiscUtil.GetInvocable(Reference.Resolve());
      // With parameterNumber 2 and argumentNumber 3, the tail of the message reads "has 2
      // parameter(s) but is invoked with 3 argument(s)".
      myMessage = String.Format(
          MESSAGE,
          StringUtil.Capitalize(
              DeclaredElementPresenter.KIND_PRESENTER.Format(invocable)),
          Reference.GetName(),
          ParameterNumber,
          ArgumentNumber);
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
      get { return ErrorUtil.RangeByInvocation(Reference); }
    }

    public IReference Reference
    {
      get { return myReference; }
    }

    public int ParameterNumber
    {
      get { return myParameterNumber; }
    }

    public int ArgumentNumber
    {
      get { return myArgumentNumber; }
    }


    private IQuickFix[] myQuickFixes;

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          // GenerateArgumentStubsFix is built with the argument count. Fixes are added in this
          // order, so when both are available it comes first in the array.
          IQuickFix quickFix = new GenerateArgumentStubsFix(Reference, ArgumentNumber);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new CreateConstructorFromUsageFix(Reference);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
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
