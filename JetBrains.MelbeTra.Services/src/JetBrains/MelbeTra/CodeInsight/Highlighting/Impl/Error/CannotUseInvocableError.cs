/*
 * Reports a reference to an invocable member that is used without (), underlining the reference.
 * The candidate's kind and name form the tooltip once in the constructor, and QuickFixes lazily
 * offers CallMethodFix built from the reference.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotUseInvocableError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Use of {0} '{1}' without ()";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly IReference myReference;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;
    private readonly string myMessage;

    public CannotUseInvocableError(IReference reference, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myCandidate = candidate;
      myUseElementType = useElementType;
      // ErrorUtil.ElementType receives both the candidate and the useElementType flag to produce
      // the {0} text. The flag is otherwise only exposed through UseElementType, and Candidate
      // must be non-null.
      myMessage = string.Format(MESSAGE, ErrorUtil.ElementType(Candidate, UseElementType), Candidate.ShortName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return Reference.GetRange(); } }
    public IReference Reference { get { return myReference; } }
    public IDeclaredElementInfo Candidate { get { return myCandidate; } }
    public bool UseElementType { get { return myUseElementType; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The fix depends only on the reference, not on the candidate; it is checked once and
        // cached, and the array is empty when the fix is unavailable.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new CallMethodFix(Reference);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          myQuickFixes = (IQuickFix[]) arrayList.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
